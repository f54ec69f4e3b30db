/*
 * Returns a paged JSON list of simplified menu items, filtered by term and language. It builds the
 * query through MenuSistemaItemSimplificadoSpec and projects the rows to
 * VMMenuSistemaItemSimplificado.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Mvc;
using LgAtributos;
using LgEnumeradores;
using LgModel;
using LgService;
using LgEspecificacoes;
using LgEntidades;
using LgVModel;
using Selsalio.Arquitetura.Controllers;
using RetornoDeAPI = LgEntidades.RetornoDeAPI;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class MenuSistemaItemController : LgController<MenuSistemaItem>
    {        
        public JsonResult Listagem(string _termo = "", int? idIdioma = null, int itemsPerPage = 10, bool startAtZero = false, int currentPage=1)
        {
            // Unlike the other listings, currentPage defaults to 1 here.
            LgPaginacao paginacao = new LgPaginacao(currentPage, startAtZero, itemsPerPage);            
            var spec = this.CreateSpec<MenuSistemaItemSimplificadoSpec>();
            spec.DefinaPatametros(_termo, idIdioma);
            var objetos = this.Service.ListSelect<VMMenuSistemaItemSimplificado>(spec, paginacao);
            
            // Builds RetornoDeAPI directly rather than using ReturnList. AllowGet is needed
            // because MVC otherwise refuses to return JSON to GET requests.
            return Json(new RetornoDeAPI(objetos, paginacao), JsonRequestBehavior.AllowGet);

        }
    }
}
