namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Status filter for company look-ups.
    /// </summary>
    public enum EmpresaStatus
    {
        Ativa = 1
    }
}
