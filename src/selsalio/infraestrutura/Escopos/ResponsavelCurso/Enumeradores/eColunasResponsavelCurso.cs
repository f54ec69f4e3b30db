/*
 * Two column codes, 1 and 2, with no zero member.
 */
namespace selsalio.infraestrutura.Escopos.ResponsavelCurso.Enumeradores
{
    public enum eColunasResponsavelCurso
    {
        MATRICULA_RESPONSAVEL=1,
        ID_CURSO=2,
    }
}
