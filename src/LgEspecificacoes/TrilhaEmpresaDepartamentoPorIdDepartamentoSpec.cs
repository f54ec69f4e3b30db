/*
 * Returns the trail-company-department rows that belong to one department. The department id is
 * set through DefineParameters and the result is ordered by IdDepartamento.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class TrilhaEmpresaDepartamentoPorIdDepartamentoSpec : LgFullSpecification<TrilhaEmpresaDepartamento>
    {
        private int IdDepartamento { get; set; }

        public TrilhaEmpresaDepartamentoPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;
            // Returning the instance lets the setup be chained directly into the query call.
            return this;
        }

        public override IQueryable<TrilhaEmpresaDepartamento> Where(IQueryable<TrilhaEmpresaDepartamento> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }

        public override IOrderedQueryable<TrilhaEmpresaDepartamento> Order(IQueryable<TrilhaEmpresaDepartamento> query)
        {
            return query.OrderBy(x => x.IdDepartamento);
        }
    }
}
