/*
 * A query specification over LevantamentoNecessidadeRestritoPara rows. DefineParameters stores the
 * id and returns the same instance for chaining. Where then keeps the rows whose
 * IdLevantamentoNecessidade equals that id, and Order sorts by the same column. DefineParameters
 * must run before Where, otherwise the filter compares against the default 0.
 */
using LgModel;
using System.Linq.Expressions;
using System.Linq;

namespace selsalio.infraestrutura.Escopos.LevantamentoNecessidade
{
    public class LevantamentoNecessidadeParaPorIDConteudoSpec : especificacoes.LgFullSpecification<LevantamentoNecessidadeRestritoPara>
    {
        private int IdConteudo { get; set; }
        public LevantamentoNecessidadeParaPorIDConteudoSpec DefineParameters(int idDoConteudo)
        {
            this.IdConteudo = idDoConteudo;
            return this;
        }

        public override IQueryable<LevantamentoNecessidadeRestritoPara> Where(IQueryable<LevantamentoNecessidadeRestritoPara> query)
        {
            return query.Where(x => x.IdLevantamentoNecessidade == IdConteudo);
        }

        public override IOrderedQueryable<LevantamentoNecessidadeRestritoPara> Order(IQueryable<LevantamentoNecessidadeRestritoPara> query)
        {
            return query.OrderBy(x => x.IdLevantamentoNecessidade);
        }
    }
}
