/*
 * Registers the MVC area INFRA with a single route of the form INFRA/{controller}/{action}/{id},
 * which defaults to Home/Index with an optional id.
 */
using LgAtributos;
using LgEnumeradores;
using System.Diagnostics.CodeAnalysis;
using System.Web.Mvc;

namespace LgInfraConfiguracao {

    [ExcludeFromCodeCoverage]
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class InfraAreaRegistration : AreaRegistration {

        public override string AreaName {
            get { return "INFRA"; }
        }

        public override void RegisterArea(AreaRegistrationContext context) {
            RegistrarRotas(context);
        }

        private void RegistrarRotas(AreaRegistrationContext context) {
            // The area name is both the route name and the URL prefix. The defaults set the area
            // value to Dados, and controller lookup is limited to the LgController namespace.
            context.MapRoute(
                this.AreaName, this.AreaName + "/{controller}/{action}/{id}"
                , new { area = "Dados", controller = "Home", action = "Index", id = UrlParameter.Optional }
                , null, new[] { "LgController" }
            );
        }
    }
}
