/*
 * Lists the users linked to a PublicoAlvo, filtered by a user term and paged by request values,
 * through UsuarioPublicoAlvoService.
 */
using LgEntidades;
using LgEnumeradores;
using LgAtributos;
using LgModel;
using LgService;
using System.Web.Mvc;
using System;

using Selsalio.Arquitetura.Controllers;

namespace LgController {
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
	public class UsuarioPublicoAlvoController : LgFullController<LgModel.UsuarioPublicoAlvo> {

        public UsuarioPublicoAlvoService Service => base.Service as UsuarioPublicoAlvoService;

        public Boolean TesteMockado => this.ControllerContext == null;

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult ListagemUsuarios(int idPublicoAlvo, string termoUsuario, int currentPage = 0, bool startAtZero = false, int itemsPerPage = 10)
        {
            // The defaults give page 0, not counted from zero, with 10 items per page. The same
            // paginacao goes to the service and to ReturnList, so the reply matches the fetched
            // page.
            LgPaginacao paginacao = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var vm = Service.ObterUsuariosVinculadosAoPublicoAlvo(idPublicoAlvo, termoUsuario, paginacao);
            return ReturnList(vm, paginacao);
        }
	}
}
