using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// People of the system (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoUsuario
    {
        IUsuario ObterPorId(int id);

        /// <summary>
        /// The people whose manager is the given person.
        /// </summary>
        IEnumerable<IUsuario> ObterSubordinados(int idGestor);
    }
}
