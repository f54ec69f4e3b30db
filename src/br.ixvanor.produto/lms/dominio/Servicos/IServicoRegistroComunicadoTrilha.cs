/*
 * Queues learning-path notices: one pending row per distinct user, holding the type's name.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.enumerador.Enumeradores;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    /// <summary>
    /// Queues learning-path notices (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoRegistroComunicadoTrilha
    {
        /// <summary>
        /// A null id list adds no rows.
        /// </summary>
        void InserirRegistroComunicadoTrilhaUsuario(IEnumerable<int> idsUsuarios, int idTrilha, eTipoComunicadoTrilha tipo);
    }
}
