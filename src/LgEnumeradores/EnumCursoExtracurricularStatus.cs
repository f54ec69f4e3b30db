/*
 * Nine status codes 0 to 8; Nenhum, 0, is an unset field's default.
 */
namespace LgEnumeradores
{
   public enum EnumCursoExtracurricularStatus
    {
        Nenhum = 0,
        Ausente = 1,
        Aprovado = 2,
        Cancelado = 3,
        Desistente = 4,
        EmAndamento = 5,
        Reprovado = 6,
        SemConceito = 7,
        Trancado = 8,
    }
}
