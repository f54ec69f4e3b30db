/*
 * Fetches target-audience rules whose Id is in a given list, sorted by Id.
 */
using System.Collections.Generic;
using System.Linq;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class RegraPublicoAlvoPorIdsSpec : LgFullSpecification<RegraDePublicoAlvo>
    {
        /// <summary>
        /// The list is public and settable, so it can be set directly instead of through
        /// DefinaParametros.
        /// </summary>
        public List<int> Ids { get; set; }

        public RegraPublicoAlvoPorIdsSpec DefinaParametros(List<int> ids)
        {
            Ids = ids;
            return this;
        }

        public override IQueryable<RegraDePublicoAlvo> Where(IQueryable<RegraDePublicoAlvo> query)
        {

            // Rows are kept when their Id is in Ids. An empty list matches no rows, and duplicate
            // ids do not repeat rows.
            return query.Where(x => Ids.Contains(x.Id));
        }

        public override IOrderedQueryable<RegraDePublicoAlvo> Order(IQueryable<RegraDePublicoAlvo> query)
        {

            return query.OrderBy(x => x.Id);
        }
    }
}
