/*
 * Selects PortifolioCursoExtracurricular records for one specific extracurricular course, leaves
 * out those flagged Removido, and orders them by Id ascending. DefineParameters sets the course
 * key and returns this instance, so Where and Order can follow in a chain.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorCursoEspecificoSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        int IdCursoExtracurricularEspecifico { get; set; }

        public PortifolioCursoExtracurricularPorCursoEspecificoSpec DefineParameters(int? idCursoExtracurricularEspecifico = null)
        {
            // A null argument is stored as 0, so the filter then compares against 0 rather than
            // being skipped.
            this.IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico ?? 0;
            return this;
        }
        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            query = query.Where(portifolio => portifolio.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico)
                .Where(portifolio => !portifolio.Removido);
            
            return query;
        }

        public override IOrderedQueryable<PortifolioCursoExtracurricular> Order(IQueryable<PortifolioCursoExtracurricular> query)
        {
            return query
                .OrderBy(x => x.Id);
        }
    }
}
