namespace br.ixvanor.produto.lms.dominio.Servicos
{
    /// <summary>
    /// Alerts (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoAlerta
    {
        void PreparaReprovacaoPorPrazo();
    }
}
