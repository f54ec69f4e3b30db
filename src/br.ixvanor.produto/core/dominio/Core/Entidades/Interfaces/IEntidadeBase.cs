namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// An entity of the product core, identified by an int.
    /// </summary>
    public interface IEntidadeBase
    {
        int Id { get; }
    }
}
