/*
 * Resolves an instance of TI from the container in LgInfraConfiguracao.Setup. Lifetime and
 * resolution errors are whatever that container applies.
 */
using System.Diagnostics.CodeAnalysis;

namespace LgFabricas
{
    [ExcludeFromCodeCoverage]
    public static class FabricaDeServicosPorInterface
    {
        public static TI Crie<TI>()
        {
            return LgInfraConfiguracao.Setup.Container.Resolve<TI>();
        }
    }
}
