using System.Web;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto;
using br.ixvanor.produto.core.dominio.Core.Servicos.TrilhaMandatoria;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos.InscricaoAutomatica;
using br.ixvanor.produto.lms.dominio.Servicos;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using LgService;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;

namespace LgInfraConfiguracao
{
    /// <summary>
    /// Registra os serviços que FabricaDeServicosPorInterface resolve: cada interface do núcleo do
    /// produto com a sua implementação, criada pela ServiceFactory na unidade de trabalho do pedido.
    /// </summary>
    public static class ServicosDoProduto
    {
        public static void Registrar(IWindsorContainer container)
        {
            Registre<IServicoUsuario, UsuarioService>(container);
            Registre<IServicoEmpresa, EmpresaService>(container);
            Registre<IServicoAuditoriaSistema, ServicoAuditoriaSistema>(container);
            Registre<IServicoRegistroComunicadoTrilha, ServicoRegistroComunicadoTrilha>(container);
            Registre<IServicoRegistroComunicadoTrilhaMandatoria, ServicoRegistroComunicadoTrilhaMandatoria>(container);
            Registre<IServicoConfiguracoesTrilhaMandatoria, ServicoConfiguracoesTrilhaMandatoria>(container);
            Registre<IServicoTrilha, ServicoTrilha>(container);
            Registre<IServicoAlerta, ServicoAlerta>(container);
            Registre<IServicoInscricaoAutomaticaConteudosTrilha, ServicoInscricaoAutomaticaConteudosTrilha>(container);
        }

        /// <summary>
        /// IsDefault: Setup.Inicializar já registrou por nome (DefaultInterfaces) as classes
        /// Servico* sem proxy nem unidade de trabalho; este registro é o que deve ser resolvido.
        /// </summary>
        private static void Registre<TI, TImplementacao>(IWindsorContainer container)
            where TI : class
            where TImplementacao : TransactionalService, TI
        {
            container.Register(Component.For<TI>()
                .Named("ServicosDoProduto." + typeof(TI).Name)
                .UsingFactoryMethod(() => (TImplementacao)ServiceFactory.Create(typeof(TImplementacao), PedidoAtual()))
                .LifestyleTransient()
                .IsDefault());
        }

        private static UserSessionRequest PedidoAtual()
        {
            return new UserSessionRequest(HttpContext.Current != null ? new HttpContextDoMono(HttpContext.Current) : null);
        }
    }
}
