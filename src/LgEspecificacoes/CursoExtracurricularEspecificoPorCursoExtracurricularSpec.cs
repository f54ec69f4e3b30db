/*
 * Keeps the offerings whose IdCursoExtracurricular equals the id given to DefineParameters, sorted
 * by Id ascending. DefineParameters must be called before Where runs; otherwise the filter
 * compares against the default 0.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Returns the offerings of one course.
    /// </summary>
    public class CursoExtracurricularEspecificoPorCursoExtracurricularSpec : LgFullSpecification<CursoExtracurricularEspecifico>
    {
        private int IdCursoExtracurricular { get; set; }

        /// <summary>
        /// Returns the same instance, so the call can be chained.
        /// </summary>
        public CursoExtracurricularEspecificoPorCursoExtracurricularSpec DefineParameters(int idCursoExtracurricular)
        {
            IdCursoExtracurricular = idCursoExtracurricular;
            return this;
        }

        public override IQueryable<CursoExtracurricularEspecifico> Where(IQueryable<CursoExtracurricularEspecifico> query)
        {
            return query.Where(especifico => especifico.IdCursoExtracurricular == IdCursoExtracurricular);
        }

        public override IOrderedQueryable<CursoExtracurricularEspecifico> Order(IQueryable<CursoExtracurricularEspecifico> query)
        {
            // Sorting by the unique Id gives the rows a fixed order.
            return query.OrderBy(x => x.Id);
        }
    }
}
