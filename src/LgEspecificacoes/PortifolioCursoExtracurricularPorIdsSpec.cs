/*
 * Selects PortifolioCursoExtracurricular records whose Id is in a given list, leaves out those
 * flagged Removido, and orders them by Id. DefineParameters stores the list and returns this
 * instance for chaining.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorIdsSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        List<int> IdPortifolios { get; set; }

        public PortifolioCursoExtracurricularPorIdsSpec DefineParameters(List<int> idPortifolios = null)
        {
            // A null list is replaced by an empty one, so the Any test in Where matches nothing
            // and the query returns no rows.
            IdPortifolios = idPortifolios ?? new List<int>();
            return this;
        }
        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            query = query.Where(portifolio => IdPortifolios.Any(id => id == portifolio.Id))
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
