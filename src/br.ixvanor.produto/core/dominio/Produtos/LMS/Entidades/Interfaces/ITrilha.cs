namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces
{
    /// <summary>
    /// A learning path (LgModel.Trilha).
    /// </summary>
    public interface ITrilha
    {
    }
}
