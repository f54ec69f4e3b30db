/*
 * Three origin kinds 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeOrigem
    {
        Nenhum = 0,
        Usuario = 1,
        Empresa = 2
    }
}
