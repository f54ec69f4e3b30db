/*
 * Selects the TrilhaEmpresaCargo rows for one role id stored through DefineParameters, which
 * returns the instance so it can be chained.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;
using LgEntidades;
using System.Linq.Expressions;


namespace LgEspecificacoes
{
    public class TrilhaEmpresaCargoPorIdCargoSpec : LgFullSpecification<TrilhaEmpresaCargo>
    {
        int IdCargo { get; set; }

        public TrilhaEmpresaCargoPorIdCargoSpec DefineParameters(int id)
        {
            IdCargo = id;
            return this;
        }
        public override IQueryable<TrilhaEmpresaCargo> Where(IQueryable<TrilhaEmpresaCargo> query)
        {
            // Example: after DefineParameters(12), only rows whose IdCargo is 12 remain; with no
            // call, the stored id is 0.
            return query.Where(x => x.IdCargo == IdCargo);
        }
        public override IOrderedQueryable<TrilhaEmpresaCargo> Order(IQueryable<TrilhaEmpresaCargo> query)
        {
            return query.OrderBy(x => x.IdCargo);
        }

    }
}
