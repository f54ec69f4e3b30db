namespace br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto
{
    /// <summary>
    /// Settings of mandatory learning paths (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoConfiguracoesTrilhaMandatoria
    {
        bool PodeInserirComunicadoDeAlteracaoConteudos();
    }
}
