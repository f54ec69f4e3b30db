/*
 * Selects operation-execution parameter records of one operation type, set through
 * DefinaPatametros, ordered by ascending Id; the setter returns the same instance so it can be
 * chained.
 */
using System.Linq;
using LgEnumeradores;
using LgModel;
using Selsalio.Arquitetura.Specifications;

namespace LgEspecificacoes
{
    public class ParametrosExecucaoOperacaoPorTipoDeOperacaoSpec : LgSpecification<ParametrosDeExecucaoOperacao>
    {

        private EnumTipoDeOperacao TipoDeOperacao;

        public ParametrosExecucaoOperacaoPorTipoDeOperacaoSpec DefinaPatametros(EnumTipoDeOperacao tipoDeOperacao)
        {
            TipoDeOperacao = tipoDeOperacao;

            return this;
        }

        public override IQueryable<ParametrosDeExecucaoOperacao> Where(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            // No value turns this filter off, so before DefinaPatametros runs, the enum's zero
            // value is matched.
            return query.Where(parametros => parametros.TipoDeOperacao == TipoDeOperacao);
        }

        public override IOrderedQueryable<ParametrosDeExecucaoOperacao> Order(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
