/*
 * Three course kinds 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeCurso
    {
        Nenhum = 0,
        Online = 1,
        Presencial = 2
    }
}
