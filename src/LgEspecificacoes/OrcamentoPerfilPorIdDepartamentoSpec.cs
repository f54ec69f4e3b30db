/*
 * Selects the OrcamentoPerfil rows of one department, ordered by Id ascending.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class OrcamentoPerfilPorIdDepartamentoSpec : LgFullSpecification<OrcamentoPerfil>
    {
        private int IdDepartamento { get; set; }

        /// <summary>
        /// Call this before Where, because the department id is 0 until it is set here. Returns
        /// this for chaining.
        /// </summary>
        public OrcamentoPerfilPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;

            return this;
        }

        public override IQueryable<OrcamentoPerfil> Where(IQueryable<OrcamentoPerfil> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }

        public override IOrderedQueryable<OrcamentoPerfil> Order(IQueryable<OrcamentoPerfil> query)
        {
            // Sorts by Id rather than by department, because all rows left by Where share the same
            // department.
            return query.OrderBy(x => x.Id);
        }
    }
}
