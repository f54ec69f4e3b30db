/*
 * Restricts AprovadorVaga rows to one IdCargo and sorts them by Id. DefineParameters stores the id
 * and returns the same instance for chaining, and Where then reads that stored value when the
 * query is composed.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class AprovadorVagaPorIdCargoSpec : LgFullSpecification<AprovadorVaga>
    {
        private int IdCargo { get; set; }

        public AprovadorVagaPorIdCargoSpec DefineParameters(int id)
        {
            this.IdCargo = id;
            return this;
        }

        public override IQueryable<AprovadorVaga> Where(IQueryable<AprovadorVaga> query)
        {
            return query.Where(x => x.IdCargo == this.IdCargo);
        }

        public override IOrderedQueryable<AprovadorVaga> Order(IQueryable<AprovadorVaga> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
