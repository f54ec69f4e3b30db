namespace Selsalio.Arquitetura.Interfaces
{
    /// <summary>
    /// Especificação que sabe executar a si mesma sobre o serviço que a criou.
    /// </summary>
    public interface ISpec
    {
        object FirstOrDefault();

        bool Exists();
    }

    /// <summary>
    /// Especificação que projeta a entidade em TO.
    /// </summary>
    public interface ISelectSpec<TO> : ISpec
    {
    }
}
