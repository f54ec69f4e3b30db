/*
 * Exposes four token operations of AutenticacaoService as JSON endpoints: each action hands its
 * request data straight to the service and serializes what comes back, with GereToken first
 * wrapping its result in a RetornoDeToken.
 */
using Selsalio.Arquitetura.Controllers;
using LgEntidades;
using LgService;
using LgVModel;
using System.Web.Mvc;

namespace LgController
{
    /// <summary>
    /// AllowAnonymous lets every action in this controller run without an authenticated user.
    /// </summary>
    [AllowAnonymous]
    public class AutenticacaoController : LgServiceController<AutenticacaoService>
    {
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult GereToken(AutenticacaoUsuarioVModel autencicacaoUsuario)
        {
            // AllowGet is needed because these actions also accept GET, and MVC refuses to return
            // JSON to a GET request without it.
            return base.Json(new RetornoDeToken(this.Service.GereToken(autencicacaoUsuario)), JsonRequestBehavior.AllowGet);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult ObterPrincipal(string token)
        {
            return base.Json(this.Service.ObterPrincipal(token), JsonRequestBehavior.AllowGet);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult ObterClaims(string token)
        {
            return base.Json(this.Service.ObterClaims(token), JsonRequestBehavior.AllowGet);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult Autenticar(string token)
        {
            return base.Json(this.Service.Autenticar(token), JsonRequestBehavior.AllowGet);
        }
    }
}
