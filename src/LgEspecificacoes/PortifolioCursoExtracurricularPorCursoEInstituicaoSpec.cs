/*
 * Builds a query for portfolio entries that belong to one extracurricular course at one
 * institution and are not removed, sorted by Id. DefineParameters stores the two ids and returns
 * the same instance, so the call can be chained before Where runs.
 */
using System.Linq;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorCursoEInstituicaoSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        private int IdCursoExtracurricular { get; set; }
        private int IdInstituicaoExtracurricular { get; set; }


        /// <summary>
        /// A null argument is stored as 0. Unlike the by-term spec, 0 is not treated as "no filter"
        /// here.
        /// </summary>
        public PortifolioCursoExtracurricularPorCursoEInstituicaoSpec DefineParameters(int? idCursoExtracurricular = null, int? idInstituicaoExtracurricular = null)
        {
            IdCursoExtracurricular = idCursoExtracurricular ?? 0;
            IdInstituicaoExtracurricular = idInstituicaoExtracurricular ?? 0;

            return this;
        }

        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            // Both ids must match exactly. If an id was never given, only rows whose id is 0 can
            // match. Rows flagged Removido are always left out.
            query = query.Where(portifolio => portifolio.IdCursoExtracurricular == IdCursoExtracurricular && portifolio.IdInstituicaoExtracurricular == IdInstituicaoExtracurricular).Where(portifolio => portifolio.Removido == false);

            return query;
        }

        public override IOrderedQueryable<PortifolioCursoExtracurricular> Order(IQueryable<PortifolioCursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
