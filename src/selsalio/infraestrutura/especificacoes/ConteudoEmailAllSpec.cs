/*
 * Specification that returns every ConteudoEmail row with no filter, ordered by Nome.
 */
using Selsalio.Arquitetura.Specifications;
using System.Linq;
using System.Linq.Expressions;
using LgEntidades;

namespace selsalio.infraestrutura.especificacoes
{
    public class ConteudoEmailAllSpec : LgSpecification<ConteudoEmail>
    {

        public override IQueryable<ConteudoEmail> Where(IQueryable<ConteudoEmail> query)
        {
            return query;
        }

        public override IOrderedQueryable<ConteudoEmail> Order(IQueryable<ConteudoEmail> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
