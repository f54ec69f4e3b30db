using LgFabricas;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace LgStatic
{
    public static class Auditoria
    {
        /// <summary>
        /// Responsável por registrar a auditoria de uma ação realizada em um conteúdo.
        /// </summary>
        /// <param name="modulo">Módulo do sistema.</param>
        /// <param name="tipoConteudo">Tipo do conteúdo.</param>
        /// <param name="idConteudo">Id único do conteúdo.</param>
        /// <param name="acao">Ação realizada no conteúdo.</param>
        /// <param name="idUsuario">Id do usuário que efetuou a ação.</param>
        /// <param name="referencia">Informações de referência adicionais sobre a ação.</param>
        public static void RegistrarAuditoria(ModuloSistema modulo, TipoConteudoAuditado tipoConteudo, int idConteudo, AcoesAuditoria acao, int idUsuario, string referencia = "")
        {
            // Resolves the service through the interface factory on every call, so the registered
            // implementation is looked up each time.
            var ServicoAuditoria = FabricaDeServicosPorInterface.Crie<IServicoAuditoriaSistema>();

            // The trailing true is a fixed flag passed for every audit entry made through this
            // helper; callers cannot change it.
            ServicoAuditoria.RegistrarAuditoria(modulo, tipoConteudo, idConteudo, acao, idUsuario, referencia, true);
        }
    }
}
