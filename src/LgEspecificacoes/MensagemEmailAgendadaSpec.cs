/*
 * Applies no filter, so Where returns every MensagemEmailAgendada row and Order sorts them by Id;
 * DefineParameters takes no values and only returns the instance for chaining.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class MensagemEmailAgendadaSpec : LgFullSpecification<MensagemEmailAgendada>
    {
        public MensagemEmailAgendadaSpec DefineParameters()
        {
            return this;
        }

        public override IQueryable<MensagemEmailAgendada> Where(IQueryable<MensagemEmailAgendada> query)
        {
            return query;
        }

        public override IOrderedQueryable<MensagemEmailAgendada> Order(IQueryable<MensagemEmailAgendada> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
