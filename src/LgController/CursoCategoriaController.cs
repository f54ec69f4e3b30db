/*
 * Serves CursoCategoria to administrators in two ways. The first is an autocomplete that resolves
 * the current language before querying, so results are language-aware. The second is a lookup by
 * id that returns an empty VMCursoCategoria for id 0.
 */
using Selsalio.Arquitetura.Controllers;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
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
    public class CursoCategoriaController : LgFullController<LgModel.CursoCategoria>
    {
        public CursoCategoriaService Service => base.Service as CursoCategoriaService;

        #region AutoComplete

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // The page size is 5 without a ControllerContext and 20 inside a request.
            var count = ControllerContext == null ? 5 : 20;
            // The current language is resolved with a null argument and passed to the query
            // together with the term and the page.
            var idiomaCorrente = Service.ObtenhaIdiomaCorrente(null);
            var paginacao = new LgPaginacao(0, false, count);
            var lista = Service.ListagemAutoComplete(query, idiomaCorrente, paginacao);

            return ReturnObject(lista);
        }

        #endregion

        #region CRUD

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Id 0 skips Find and returns a new, empty view model; any other id is looked up.
            if (id != 0)
            {
                var curso = Service.Find(id);
                return ReturnObject(curso);
            }
            else
                return ReturnObject(new VMCursoCategoria());
        }

        #endregion
    }
}
