/*
 * Returns the whole SexoService list inside a RetornoDeAPI through a POST action marked for the
 * Administrador access level.
 */
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using LgModel;
using LgService;
using System.Collections.Generic;
using System.Web.Mvc;
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Interfaces;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class SexoController : LgBaseSemEntidadeControlador<SexoService>
    {
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem()
        {

            var lista = Service.List();

            // This paginacao, page 0 counted from zero with 20 items, only travels with the reply;
            // the list itself is not cut to 20 here.
            LgPaginacao paginacao = new LgPaginacao(0, true, 20);
            var retorno = new RetornoDeAPI(lista, paginacao);
            return base.Json(retorno);
        }
    }
}
