/*
 * Five group codes 0 to 4, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumGrupo
    {
        Nenhum = 0,
        Biblioteca = 1,
        MaterialDeApoio = 2,
        Catalogo = 3,
        Trilha = 4,
    }
}
