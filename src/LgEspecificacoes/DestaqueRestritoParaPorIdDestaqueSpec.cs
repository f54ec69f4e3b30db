/*
 * Narrows highlight restriction rows to a single IdDestaque chosen through DefineParameters, then
 * orders them by that column.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class DestaqueRestritoParaPorIdDestaqueSpec: LgFullSpecification<DestaqueRestritoPara>
    {
        /// <summary>
        /// Private, so DefineParameters is the only way to set it from outside. It stays 0 if that
        /// is never called.
        /// </summary>
        private int IdDestaque { get; set; }

        public DestaqueRestritoParaPorIdDestaqueSpec DefineParameters(int idDestaque)
        {
            this.IdDestaque = idDestaque;

            return this;

        }

        public override IQueryable<DestaqueRestritoPara> Where(IQueryable<DestaqueRestritoPara> query)
        {
            // Matches on equality alone; no other column is checked.
            return query.Where(x => x.IdDestaque == IdDestaque);
        }

        public override IOrderedQueryable<DestaqueRestritoPara> Order(IQueryable<DestaqueRestritoPara> query)
        {
            return query.OrderBy(x => x.IdDestaque);
        }
    }
}
