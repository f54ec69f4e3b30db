/*
 * Three FAQ kinds 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoFaq
    {
        Nenhum = 0,
        Administrador = 1,
        Usuario = 2,
    }
}
