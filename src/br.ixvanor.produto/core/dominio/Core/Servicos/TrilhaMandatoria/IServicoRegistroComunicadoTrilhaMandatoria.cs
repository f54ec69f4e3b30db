using br.ixvanor.produto.core.enumerador.Enumeradores;

namespace br.ixvanor.produto.core.dominio.Core.Servicos.TrilhaMandatoria
{
    /// <summary>
    /// Queues notices about mandatory learning paths (resolved through
    /// FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoRegistroComunicadoTrilhaMandatoria
    {
        void InserirRegistroComunicado(int idUsuario, eTipoComunicadoTrilha tipo);
    }
}
