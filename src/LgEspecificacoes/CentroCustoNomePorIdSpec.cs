/*
 * Projects the Nome of T_CentroCustoTraducao rows for one IdCentroCusto in the current language,
 * IdiomaCorrenteId, and sorts the names alphabetically. Where selects before ordering, so Order
 * receives plain strings and sorts by the string itself, keeping duplicates.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class CentroCustoNomePorIdSpec : LgFullSelectSpecification<T_CentroCustoTraducao, string>
    {
        private int Id { get; set; }

        public CentroCustoNomePorIdSpec DefineParameters(int id)
        {
            this.Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<T_CentroCustoTraducao> query)
        {
            return query
            .Where(x => x.IdCentroCusto == this.Id && x.IdIdioma == this.IdiomaCorrenteId)
            .Select(x => x.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
