/*
 * Gathers application settings in one place. Some are fixed paths or a fixed language code, while
 * the rest are read from appSettings through ObterValorDaChave on every access, since the
 * properties are expression-bodied. A missing key throws InvalidOperationException naming that
 * key.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace LgUtilitarios
{
    public class Configuracoes
    {
        public static string DiretorioDeUploadDeImagensDeCursosLms => "/Areas/LMS/Arquivos/uploads/cursos/";
        public static string ImagemPadraoDeConteudoCms => ObterValorDaChave("ImagemPadraoDeConteudoCMS");
        public static string DiretorioUploadUsuario => "~/Arquivos/uploads/usuarios/";
        public static string ImagemPadraoDeUsuario => ObterValorDaChave("ImagemPadraoDeUsuario");
        public static string DiretorioUploadPlanilhaRegraPublico => ObterValorDaChave("DiretorioUploadPlanilhaRegraPublico");
        public static string DiretorioUploadPlanilhaUsuariosEspecificosPublico => ObterValorDaChave("DiretorioUploadPlanilhaRegraPublico");
        public static string DiretorioUploadPlanilhaTreinamentosTecnico => ObterValorDaChave("DiretorioUploadPlanilhaTreinamentoTecnico");
        public static string ExecutarAlgoritmoSelecaoAssincrono => ObterValorDaChave("ExecutarAlgoritmoSelecaoAssincrono");

        [ExcludeFromCodeCoverage]
        public static string SiglaIdiomaPadrao => @"pt-BR";

        /// <summary>
        /// Only an absent key gives null and throws; a key set to an empty string returns that
        /// empty string.
        /// </summary>
        public static string ObterValorDaChave(string chave)
        {
            var valor = ConfigurationManager.AppSettings.Get(chave);

            if (valor == null)
                throw new InvalidOperationException("Chave Não encontrada no Config: " + chave);

            return valor;
        }
    }
}
