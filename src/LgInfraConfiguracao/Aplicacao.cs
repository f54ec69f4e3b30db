using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Castle.MicroKernel.Lifestyle;
using Castle.Windsor;
using selsalio.infraestrutura.Filtros;

namespace LgInfraConfiguracao
{
    /// <summary>
    /// O início do programa: cria o container do Windsor, inicializa a área e entrega ao MVC os
    /// controladores resolvidos pelo container.
    /// </summary>
    public class Aplicacao : HttpApplication
    {
        protected void Application_Start()
        {
            var container = CrieContainer();
            AreaRegistration.RegisterAllAreas();
            ControllerBuilder.Current.SetControllerFactory(new FabricaDeControladores(container));
        }

        /// <summary>
        /// O container do programa: os registros da área (Setup) e os serviços do produto.
        /// </summary>
        public static IWindsorContainer CrieContainer()
        {
            var container = new WindsorContainer();
            Setup.Inicializar(container);
            ServicosDoProduto.Registrar(container);
            CriePastaDeUpload();
            return container;
        }

        /// <summary>
        /// A pasta de upload das planilhas de público-alvo que o Web.config nomeia ("~/…", sob o
        /// site): as importações de público-alvo gravam nela sem criá-la (as de treinamentos e de
        /// responsáveis criam a sua).
        /// </summary>
        private static void CriePastaDeUpload()
        {
            var pasta = System.Configuration.ConfigurationManager.AppSettings["DiretorioUploadPlanilhaRegraPublico"];
            if (!string.IsNullOrEmpty(pasta))
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pasta.TrimStart('~', '/')));
        }

        protected void Application_EndRequest()
        {
            Selsalio.Arquitetura.Factory.ServiceFactory.EncerrePedido(new HttpContextWrapper(Context));
            WebRequestScope.Encerrar();
        }
    }

    /// <summary>
    /// Resolve os controladores no container e instala neles o invocador que lê corpos JSON.
    /// </summary>
    public class FabricaDeControladores : DefaultControllerFactory
    {
        private readonly IWindsorContainer container;

        public FabricaDeControladores(IWindsorContainer container)
        {
            this.container = container;
        }

        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            if (controllerType == null)
                throw new HttpException(404, "Controlador não encontrado: " + requestContext.HttpContext.Request.Path);
            var controlador = (IController)container.Resolve(controllerType);
            if (controlador is Controller mvc)
                mvc.ActionInvoker = new LgNewtonsoftDeserializationActionInvoker();
            return controlador;
        }

        public override void ReleaseController(IController controller)
        {
            container.Release(controller);
        }
    }
}
