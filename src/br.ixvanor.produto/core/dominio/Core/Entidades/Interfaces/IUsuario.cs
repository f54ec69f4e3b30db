namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// A person who uses the system; Id is the person id (LgModel.Usuario.IdPessoa).
    /// </summary>
    public interface IUsuario : IEntidadeBase
    {
    }
}
