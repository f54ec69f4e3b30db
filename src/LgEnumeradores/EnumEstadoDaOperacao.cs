/*
 * Six operation states 0 to 5, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumEstadoDaOperacao
    {
        Nenhum = 0,
        Aguardando = 1,
        Finalizado = 2,
        Falha = 3,
        EstouroDeLimite = 4,
        Noturno = 5,
    }
}
