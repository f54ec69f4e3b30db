/*
 * Serves an administrator-only autocomplete for CategoriaUnica. The query term goes into a
 * CategoriaUnicaPorTermoSpec, the service projects one page of matches to TextId items, and the
 * list is returned as JSON.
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
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.Web;
using System.Web.Mvc;
using LgModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class CategoriaUnicaController : LgFullController<LgModel.CategoriaUnica>
    {
        #region AutoComplete

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // The page size is 5 when the action runs without a ControllerContext and 20 inside a
            // normal MVC request.
            var count = ControllerContext == null ? 5 : 20;

            var paginacao = new LgPaginacao(0, false, count);
            var spec = CreateSpec<CategoriaUnicaPorTermoSpec>();
            // The term is the specification's only parameter; when the client sends no query it is
            // the empty string.
            spec.DefineParameters(query);
            var lista = Service.ListSelect<TextId>(spec, paginacao);

            return ReturnObject(lista);
        }

        #endregion
    }
}
