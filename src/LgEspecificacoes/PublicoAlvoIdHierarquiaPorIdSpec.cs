/*
 * Maps a set of audience Ids to Id and hierarchy pairs, sorted by Id, and skips deleted audiences.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoIdHierarquiaPorIdSpec : LgSelectSpecification<PublicoAlvo, IdHierarquia>
    {
        private IList<int> Ids { get; set; }

        public PublicoAlvoIdHierarquiaPorIdSpec DefineParameters(List<int> idsPublicoAlvo)
        {
            // The list is stored by reference, so changes made to it before the query runs affect
            // the result.
            Ids = idsPublicoAlvo;
            return this;
        }

        public override IQueryable<IdHierarquia> Where(IQueryable<PublicoAlvo> query)
        {
            // Ids that match no row, or only a deleted one, produce nothing. A duplicated Id still
            // produces a single row.
            return query.Where(x => Ids.Contains(x.Id) && !x.Excluido)
                 .Select(x => new IdHierarquia { Id = x.Id, Hierarquia = x.Hierarquia});
        }

        public override IOrderedQueryable<IdHierarquia> Order(IQueryable<IdHierarquia> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

}
