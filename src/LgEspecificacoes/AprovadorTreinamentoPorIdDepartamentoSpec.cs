/*
 * Filters AprovadorTreinamento rows to a single IdDepartamento and orders them by Id. The
 * department id is held in a private property set by DefineParameters, which returns this so the
 * call can be chained; without it, the filter matches IdDepartamento zero.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class AprovadorTreinamentoPorIdDepartamentoSpec : LgFullSpecification<AprovadorTreinamento>
    {
        private int IdDepartamento { get; set; }

        public AprovadorTreinamentoPorIdDepartamentoSpec DefineParameters(int id)
        {
            this.IdDepartamento = id;
            return this;
        }

        public override IQueryable<AprovadorTreinamento> Where(IQueryable<AprovadorTreinamento> query)
        {
            return query.Where(x => x.IdDepartamento == this.IdDepartamento);
        }

        public override IOrderedQueryable<AprovadorTreinamento> Order(IQueryable<AprovadorTreinamento> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
