/*
 * Four operation codes 0 to 3, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumOperacao
    {
        Nenhum = 0,
        RestritoPara = 1,
        IndicadoPara = 2,
        InscricaoAutomaticaPara = 3,
    }
}
