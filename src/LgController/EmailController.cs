/*
 * Serves a download of the email templates that EmailService locates, plus the
 * ObterComunicadosDaTrilha and ObterMensagensAgendadas lists as JSON, each returned whole as a
 * single page.
 */
using Selsalio.Arquitetura.Controllers;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using LgInfraServico;
using LgModel;
using LgService;
using LgUtilitarios;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class EmailController : LgController<LgEntidades.ConteudoEmail>
    {
        /// <summary>
        /// The as cast gives null when the base controller's service is not an EmailService.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public EmailService Service => base.Service as EmailService;

        public ActionResult TemplateDeEmail()
        {
            // The cliente app setting is used only to name the download, so a value of x yields
            // x_templates_de_email.zip.
            var cliente = WebConfigurationManager.AppSettings["cliente"];
            var caminhoDosTemplates = this.Service.ObtenhaUriDeTodosOsTemplatesPorCliente();
            // The content type is "application/" followed by the file extension without its dot.
            return File(caminhoDosTemplates, "application/" + UtilitarioDeUri.ExtensaoSemPonto(caminhoDosTemplates), cliente + "_templates_de_email.zip");
        }

        public JsonResult ComunicadosTrilha()
        {
            // Page 0, counted from zero, with Int32.MaxValue items per page, so the whole list is
            // described as one page. AllowGet is not passed, so MVC refuses these results to GET
            // requests.
            return base.Json(new RetornoDeAPI(Service.ObterComunicadosDaTrilha(), new LgPaginacao(0, true, Int32.MaxValue)));
        }

        public JsonResult MensagensAgendadas()
        {
            return base.Json(new RetornoDeAPI(Service.ObterMensagensAgendadas(), new LgPaginacao(0, true, Int32.MaxValue)));
        }

    }
}
