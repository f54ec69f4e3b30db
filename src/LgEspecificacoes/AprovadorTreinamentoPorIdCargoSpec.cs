/*
 * Filters AprovadorTreinamento rows to one IdCargo, stored by the chainable DefineParameters, and
 * orders them by Id. If DefineParameters is not called before Where, IdCargo keeps its default of
 * zero and the filter compares against zero.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class AprovadorTreinamentoPorIdCargoSpec : LgFullSpecification<AprovadorTreinamento>
    {
        private int IdCargo { get; set; }

        public AprovadorTreinamentoPorIdCargoSpec DefineParameters(int id)
        {
            this.IdCargo = id;
            return this;
        }

        public override IQueryable<AprovadorTreinamento> Where(IQueryable<AprovadorTreinamento> query)
        {
            return query.Where(x => x.IdCargo == this.IdCargo);
        }

        public override IOrderedQueryable<AprovadorTreinamento> Order(IQueryable<AprovadorTreinamento> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
