/*
 * Six kinds 0 to 5, with Nenhum as the zero default; RestritoEIndicado is 5.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDePublicoAlvo
    {
        Nenhum = 0,
        Visibilidade = 1,
        RestritoPara = 2,
        IndicadoPara = 3,
        InscricaoAutomatica = 4,
        RestritoEIndicado = 5
    }
}
