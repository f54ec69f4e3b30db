/*
 * Lets an administrator read one configuration value by its key through a POST request and returns
 * it as JSON. Any exception during the lookup is caught and returned as a normal JSON result: an
 * object with Erro set to true and the exception text.
 */
using Selsalio.Arquitetura.Controllers;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
using LgEspecificacoes;
using LgService;
using LgVModel;
using Microsoft.IdentityModel.Tokens;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.Web;
using System.Web.Mvc;
using LgModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class ConfiguracaoController : LgFullController<LgModel.ConfiguracaoBanco>
    {
        #region Consulta
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ObterValor(string chave)
        {
            try
            {
                var spec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
                spec.DefineParameters(chave);

                // Only the first match is kept, projected to a string.
                var valor = Service.FirstOrDefaultSelect<string>(spec);

                return ReturnObject(valor);
            }
            catch (Exception ex)
            {
                // The outer and inner messages are joined with a newline. With no inner exception
                // the text ends in a bare newline, e.g. "Timeout\n".
                var retorno = new { Erro = true, Mensagem = ex.Message + "\n" + (ex.InnerException?.Message ?? string.Empty) };
                return ReturnObject(retorno);
            }
        }
        #endregion
    }
}
