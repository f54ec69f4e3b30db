/*
 * Selects the Diretorias rows linked to one department, ordered by that department id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class DiretoriaPorIdDepartamentoSpec : LgFullSpecification<Diretorias>
    {
        private int IdDepartamento { get; set; }

        /// <summary>
        /// Call this before Where, because until then the filter compares against 0.
        /// </summary>
        public DiretoriaPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;

            return this;
        }

        public override IQueryable<Diretorias> Where(IQueryable<Diretorias> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }

        public override IOrderedQueryable<Diretorias> Order(IQueryable<Diretorias> query)
        {
            // Every row left by Where has the same IdDepartamento, so this sort does not set the
            // rows' order relative to each other.
            return query.OrderBy(x => x.IdDepartamento);
        }
    }
}
