using Selsalio.Arquitetura.Services;

namespace Selsalio.Arquitetura.Factory
{
    /// <summary>
    /// Cria especificações ligadas ao serviço em cuja unidade de trabalho elas consultam.
    /// </summary>
    public static class SpecFactory
    {
        public static TSpec Create<TSpec>(TransactionalService service) where TSpec : class, new()
        {
            var spec = new TSpec();
            Vincule(spec, service);
            return spec;
        }

        internal static void Vincule(object spec, TransactionalService service)
        {
            if (spec is Specifications.IVinculavel vinculavel && vinculavel.Servico == null)
                vinculavel.Servico = service;
        }
    }
}
