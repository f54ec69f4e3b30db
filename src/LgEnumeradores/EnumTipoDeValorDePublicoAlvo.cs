/*
 * Ten value-match kinds numbered 0 to 9; Nenhum is 0, the default when unset.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeValorDePublicoAlvo
    {
        Nenhum = 0,
        IniciaCom = 1,
        TerminaCom = 2,
        Contem = 3,
        Identificador = 4,
        Diferente = 5,
        Dias = 6,
        ApartirData = 7,
        Periodo = 8,
        AnteriorData = 9
    }
}
