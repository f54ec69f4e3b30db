/*
 * Exposes FiltroDePublicoAlvo endpoints marked for the Administrador access level. The listing
 * action takes the full result of the service's Liste method and returns it through ReturnObject.
 */
using LgEntidades;
using LgEnumeradores;
using LgAtributos;
using LgModel;
using LgService;
using LgValidation;
using System.Web.Mvc;
using Selsalio.Arquitetura.Attributes;
using LgVModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class FiltroDePublicoAlvoController : LgFullController<LgModel.FiltroDePublicoAlvo>
    {

        /// <summary>
        /// The as cast gives null when the base controller's service is not a
        /// FiltroDePublicoAlvoService.
        /// </summary>
        public FiltroDePublicoAlvoService Service => base.Service as FiltroDePublicoAlvoService;

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [HttpGet]
        public JsonResult Listagem()
        {   
            // Answers GET only. Unlike the paginated listings elsewhere, no LgPaginacao is built
            // here: the whole result of Liste goes to ReturnObject.
            return ReturnObject(this.Service.Liste());
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [HttpPost]
        public ActionResult Cadastro(PublicoAlvo publicoAlvo) 
        {
            
            return ReturnObject(true);
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [HttpPost]
        public ActionResult Atualizacao(PublicoAlvo publicoAlvo)
        {
            return ReturnObject(true);
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [HttpPost]
        public ActionResult Remocao(int id) 
        { 
            return ReturnObject(true); 
        }
    }
}
