/*
 * Builds a query over operation-execution parameter records from five optional criteria stored by
 * DefinaPatametros: operation type, state, content type, content id and observation. Where adds a
 * filter only for each criterion holding a non-neutral value, and Order sorts by ascending Id.
 * DefinaPatametros must run before Where, which reads the state string it sets.
 */
using System;
using System.Linq;
using LgEnumeradores;
using LgModel;
using Selsalio.Arquitetura.Specifications;

namespace LgEspecificacoes
{
    public class ParametrosExecucaoOperacaoSpec : LgSpecification<ParametrosDeExecucaoOperacao>
    {

        private EnumTipoDeOperacao TipoDeOperacao;
        private EnumTipoConteudoParaOperacao TipoDeConteudo;
        private int IdConteudo;
        private string Observacao, EstadoDaOperacao;

        public ParametrosExecucaoOperacaoSpec DefinaPatametros(EnumTipoDeOperacao tipoDeOperacao = EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo = EnumTipoConteudoParaOperacao.Nenhum, int idDoConteudo = 0, EnumEstadoDaOperacao estadoDaOperacao = EnumEstadoDaOperacao.Nenhum, string observacao = "")
        {
            TipoDeOperacao = tipoDeOperacao;
            TipoDeConteudo = tipoDeConteudo;
            IdConteudo = idDoConteudo;
            Observacao = observacao;
            // The state is kept as the enum member's name so it can be compared with the record's
            // string Estado; with the default Nenhum, Where skips that filter.
            EstadoDaOperacao = estadoDaOperacao.ToString();

            return this;
        }

        public override IQueryable<ParametrosDeExecucaoOperacao> Where(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            IQueryable<ParametrosDeExecucaoOperacao> resultado = query;

            if (TipoDeOperacao != EnumTipoDeOperacao.Todos)
            {
                resultado = query.Where(parametros => parametros.TipoDeOperacao == TipoDeOperacao);
            }
            if (!EstadoDaOperacao.Equals(EnumEstadoDaOperacao.Nenhum.ToString()))
            {
                resultado = resultado.Where(parametros => parametros.Estado.Equals(EstadoDaOperacao));
            }
            if (TipoDeConteudo > 0)
            {
                resultado = resultado.Where(parametros => parametros.TipoDeConteudo == TipoDeConteudo);
            }
            if (IdConteudo > 0)
            {
                // Only positive ids filter here, so a zero or negative id matches all content.
                resultado = resultado.Where(parametros => parametros.IdDoConteudo == IdConteudo);
            }
            if (!String.IsNullOrEmpty(Observacao))
            {
                resultado = resultado.Where(parametros => parametros.Observacao.Equals(Observacao));
            }

            return resultado;
        }

        public override IOrderedQueryable<ParametrosDeExecucaoOperacao> Order(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
