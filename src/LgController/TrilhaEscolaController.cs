/*
 * Answers autocomplete queries for TrilhaEscola by passing the query text and a first-page
 * LgPaginacao to TrilhaEscolaService, then returning its result through ReturnObject.
 */
using Selsalio.Arquitetura.Attributes;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using LgModel;
using LgService;
using LgVModel;

using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class TrilhaEscolaController : LgFullController<LgModel.TrilhaEscola>
    {

        public TrilhaEscolaService Service => base.Service as TrilhaEscolaService;

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // The page size is 20 under MVC and 5 when ControllerContext is null, as when the
            // controller is constructed directly. The page is always the first one, 0 counted from
            // zero.
            bool eGet = this.ControllerContext == null;
            int itensPorPagina = 20;
            if (eGet)
            {
                itensPorPagina = 5;
            }
            LgPaginacao paginacao = new LgPaginacao(0, true, itensPorPagina);
            var list = this.Service.ListagemAutoComplete(query, paginacao);
            return this.ReturnObject(list);
        }

    }
}
