/*
 * Lists RotinaNoturna records one page at a time, filtered by a term, and returns them wrapped in
 * RetornoDeAPI together with the paging object. AllowAnonymous lets unauthenticated callers reach
 * it.
 */
using System.Collections.Generic;
using Selsalio.Arquitetura.Controllers;
using LgModel;
using System.Web.Mvc;
using Selsalio.Arquitetura.Model;
using LgEntidades;
using LgEspecificacoes;

namespace LgController
{
    [AllowAnonymous]
    public class RotinaNoturnaController : LgController<LgModel.RotinaNoturna>
    {

        public JsonResult Listagem(string _termo = "", int itemsPerPage = 10, bool startAtZero = false, int currentPage = 1)
        {
            // currentPage defaults to 1 here.
            var paginacao = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var spec = CreateSpec<RotinaNoturnaSpec>();
            spec.DefinaPatametros(_termo);

            var lista = Service.List(spec, paginacao);
            var retorno = new RetornoDeAPI(lista, paginacao);

            // Json without AllowGet makes MVC reject GET requests.
            return Json(retorno);
        }
    }
}
