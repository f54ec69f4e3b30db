/*
 * Returns FAQ restriction rows for one IdFaq, set through the chained DefineParameters call,
 * sorted by IdFaq.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class FaqRestritoParaPorIdFaqSpec : LgFullSpecification<FaqRestritoPara>
    {
        private int IdFaq { get; set; }

        public FaqRestritoParaPorIdFaqSpec DefineParameters(int idFaq)
        {
            // Overwrites any earlier value, so one instance can be reused for another FAQ by
            // calling this again.
            this.IdFaq = idFaq;

            return this;

        }

        public override IQueryable<FaqRestritoPara> Where(IQueryable<FaqRestritoPara> query)
        {
            return query.Where(x => x.IdFaq == IdFaq);
        }

        public override IOrderedQueryable<FaqRestritoPara> Order(IQueryable<FaqRestritoPara> query)
        {
            return query.OrderBy(x => x.IdFaq);
        }
    }
}
