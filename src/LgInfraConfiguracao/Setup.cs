/*
 * One-time bootstrap that registers the global MVC filters and fills a Windsor container with this
 * assembly's controllers and other classes, all with a per-web-request lifestyle.
 */
using LgAtributos;
using LgEnumeradores;
using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using System.Web.Mvc;

namespace LgInfraConfiguracao {

    [ExcludeFromCodeCoverage]
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class Setup {

        /// <summary>
        /// This becomes true only after a non-null container is stored, so earlier calls register
        /// the global filters again.
        /// </summary>
        private static bool inicializado { get; set; }
        public static IWindsorContainer Container { get; set; }

        public static void Inicializar(IWindsorContainer container) {
            if (inicializado) return;

            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);

            // If a container was already assigned through the public property, the method returns
            // here and inicializado stays false.
            if (Container != null) return;

            Container = container;

            if (Container == null) return;

            inicializado = true;

            #region Registros do Windsor

            container.Register(Classes.FromThisAssembly().BasedOn<IController>().LifestylePerWebRequest());

            // Every class in this assembly that is not a controller is registered under its
            // default interfaces.
            container.Register(Classes.FromThisAssembly().Where(tipo => !typeof(IController).IsAssignableFrom(tipo)).WithService.DefaultInterfaces().LifestylePerWebRequest());
            #endregion

        }
    }
}
