/*
 * Three visibility codes 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumVisibilidade
    {
        Nenhum = 0,
        Publico = 1,
        Restrito = 2
    }
}
