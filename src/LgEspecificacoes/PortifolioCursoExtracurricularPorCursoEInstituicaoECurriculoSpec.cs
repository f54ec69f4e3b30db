/*
 * Builds a query for PortifolioCursoExtracurricular records that match one course, one institution
 * and one curriculum together. It drops records flagged Removido and orders the rest by Id.
 * DefineParameters stores the three keys and returns the same instance, so it is chained before
 * Where and Order read them.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorCursoEInstituicaoECurriculoSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        int IdCursoExtracurricular { get; set; }

        int IdInstituicaoExtracurricular { get; set; }

        int? IdCurriculo { get; set; }


        /// <summary>
        /// A null course or institution id is stored as 0, so the filter then looks for records
        /// holding 0 rather than being skipped. The curriculum id stays nullable and is compared as
        /// given.
        /// </summary>
        public PortifolioCursoExtracurricularPorCursoEInstituicaoECurriculoSpec DefineParameters(int? idCursoExtracurricular = null, int? idInstituicaoExtracurricular = null, int? idCurriculo = null)
        {
            this.IdCursoExtracurricular = idCursoExtracurricular ?? 0;
            this.IdInstituicaoExtracurricular = idInstituicaoExtracurricular ?? 0;
            this.IdCurriculo = idCurriculo;
            return this;
        }
        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            query = query
                .Where(portifolio => portifolio.IdCursoExtracurricular == IdCursoExtracurricular
                                     && portifolio.IdInstituicaoExtracurricular == IdInstituicaoExtracurricular
                                     && portifolio.IdCurriculo == IdCurriculo)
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
