namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// A company of the client (LgModel.Empresa).
    /// </summary>
    public interface IEmpresa : IEntidadeBase
    {
    }
}
