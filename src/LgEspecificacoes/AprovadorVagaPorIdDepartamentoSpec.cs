/*
 * Restricts AprovadorVaga rows to one IdDepartamento, set through the chainable DefineParameters.
 * Order sorts by IdDepartamento, and every row left after Where shares that value, so the key does
 * not order those rows among themselves.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class AprovadorVagaPorIdDepartamentoSpec : LgFullSpecification<AprovadorVaga>
    {
        private int IdDepartamento { get; set; }

        public AprovadorVagaPorIdDepartamentoSpec DefineParameters(int id)
        {
            this.IdDepartamento = id;
            return this;
        }

        public override IQueryable<AprovadorVaga> Where(IQueryable<AprovadorVaga> query)
        {
            return query.Where(x => x.IdDepartamento == this.IdDepartamento);
        }

        public override IOrderedQueryable<AprovadorVaga> Order(IQueryable<AprovadorVaga> query)
        {
            return query.OrderBy(x => x.IdDepartamento);
        }
    }
}
