/*
 * Operations on learning paths keyed by id, with paths exchanged as ITrilha.
 */
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    /// <summary>
    /// Learning paths (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoTrilha
    {
        /// <summary>
        /// ITrilha declares no members; reading path data needs a cast.
        /// </summary>
        ITrilha ObterPorId(int id);

        void ClonarTrilhaEditadaEvento(ITrilha trilha, int idUsuario);

        void PreparaVinculoEmpresaCargoDepartamentoPublicoAlvo(int idTrilha);
    }
}
