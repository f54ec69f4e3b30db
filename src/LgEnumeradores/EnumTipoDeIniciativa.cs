/*
 * Three initiative kinds 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeIniciativa
    {
        Nenhum = 0,
        Empresa = 1,
        Usuario = 2
    }
}
