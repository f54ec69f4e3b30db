/*
 * Loads non-deleted PublicoAlvo entities for a given set of Ids, sorted by client identifier.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoPorIdsSpec : LgSpecification<PublicoAlvo>
    {
        List<int> Ids;

        public PublicoAlvoPorIdsSpec DefinaPatametros(IEnumerable<int> ids)
        {
            // ToList copies the Ids once, so later changes to the source do not affect the query.
            // A null argument throws here.
            Ids = ids.ToList();
            return this;
        }

        public override IQueryable<PublicoAlvo> Where(IQueryable<PublicoAlvo> query)
        {
            return query.Where(publicoAlvo => Ids.Contains(publicoAlvo.Id) && !publicoAlvo.Excluido);
        }

        public override IOrderedQueryable<PublicoAlvo> Order(IQueryable<PublicoAlvo> query)
        {
            // Results are sorted by IdentificadorCliente, not by Id.
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
