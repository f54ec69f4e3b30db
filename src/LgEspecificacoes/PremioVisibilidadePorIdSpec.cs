/*
 * Projects a prize's Visibilidade value, as a string, for the prize with the given id. The
 * ordering step sorts these strings alphabetically.
 */
using System.Linq;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class PremioVisibilidadePorIdSpec : LgFullSelectSpecification<Premio, string>
    {
        private int IdPremio { get; set; }


        public PremioVisibilidadePorIdSpec DefineParameters(int idDoPremio)
        {
            IdPremio = idDoPremio;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<Premio> query)
        {

            // The filter runs before the projection, so the result holds one string per Premio row
            // with that Id. If no row matches, the result is empty.
            return query.Where(premio => premio.Id == IdPremio).Select(premio => premio.Visibilidade.ToString());
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
