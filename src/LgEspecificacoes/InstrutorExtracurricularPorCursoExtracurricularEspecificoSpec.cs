/*
 * Returns the full course-instructor link rows of one specific extracurricular course offering,
 * ordered by instructor name, after DefineParameters sets the offering id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class InstrutorExtracurricularPorCursoExtracurricularEspecificoSpec : LgFullSpecification<CursoExtracurricularInstrutor>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }

        public InstrutorExtracurricularPorCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            return this;
        }

        public override IQueryable<CursoExtracurricularInstrutor> Where(IQueryable<CursoExtracurricularInstrutor> query)
        {
            // Only the offering id is tested; course, instructor and user ids play no part here.
            query = query.Where(instrutor => instrutor.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico);
            return query;
        }

        public override IOrderedQueryable<CursoExtracurricularInstrutor> Order(IQueryable<CursoExtracurricularInstrutor> query)
        {
            return query.OrderBy(x => x.NomeInstrutor);
        }
    }
}
