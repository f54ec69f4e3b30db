/*
 * Lists every user profile in one POST, wrapping the service's List result in RetornoDeAPI.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using LgAtributos;
using LgEnumeradores;
using LgEntidades;
using LgModel;
using LgService;
using System.Collections.Generic;
using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class PerfilDeUsuarioController : LgBaseSemEntidadeControlador<PerfilDeUsuarioService>
    {
        /// <summary>
        /// Listagem de Perfis de Usuário
        /// </summary>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem()
        {
            // The pagination here is fixed at page 0, zero-based, 20 items. It only labels the
            // response, because Service.List takes no paging and is not limited by it.
            return Json(new RetornoDeAPI(Service.List(), new LgPaginacao(0, true, 20)));
            
        }
    }
}
