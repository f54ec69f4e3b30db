/*
 * Finds the non-removed portfolio entries linking one curriculum to one specific extracurricular
 * course, ordered by ascending Id. Both ids are always applied as equality filters, and the
 * Removido check is chained as a second Where.
 */
using System.Linq;

using selsalio.infraestrutura.especificacoes;

using LgModel;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorCurriculoECursoExtracurricularEspecificoSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }
        private int IdCurriculo { get; set; }

        public PortifolioCursoExtracurricularPorCurriculoECursoExtracurricularEspecificoSpec DefineParameters(int? idCursoExtracurricularEspecifico = default(int?), int? idCurriculo = default(int?))
        {
            // A null id becomes 0, which Where still compares, so an omitted argument matches only
            // records with id 0 rather than dropping that filter.
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico ?? 0;
            IdCurriculo = idCurriculo ?? 0;

            return this;
        }

        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            query = query.Where(portifolio => portifolio.IdCurriculo == IdCurriculo && portifolio.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico)
                         .Where(portifolio => !portifolio.Removido);

            return query;
        }

        public override IOrderedQueryable<PortifolioCursoExtracurricular> Order(IQueryable<PortifolioCursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
