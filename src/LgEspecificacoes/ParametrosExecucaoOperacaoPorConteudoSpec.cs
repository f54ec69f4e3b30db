using System.Linq;
using LgEnumeradores;
using LgModel;
using Selsalio.Arquitetura.Specifications;

namespace LgEspecificacoes
{
    /// <summary>
    /// Filters scheduled operation records by content type and content id, each filter applied only
    /// when its value is set; a content id of zero adds no filter.
    /// </summary>
    public class ParametrosExecucaoOperacaoPorConteudoSpec : LgSpecification<ParametrosDeExecucaoOperacao>
    {

        private EnumTipoConteudoParaOperacao TipoDeConteudo;
        private int IdConteudo;

        public ParametrosExecucaoOperacaoPorConteudoSpec DefinaPatametros(EnumTipoConteudoParaOperacao tipoDeConteudo = EnumTipoConteudoParaOperacao.Nenhum, int idDoConteudo = 0)
        {
            TipoDeConteudo = tipoDeConteudo;
            IdConteudo = idDoConteudo;

            return this;
        }

        public override IQueryable<ParametrosDeExecucaoOperacao> Where(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            // A content type of zero or below (such as the default Nenhum, if it is zero) adds no
            // filter, so all content types match.
            if (TipoDeConteudo > 0)
            {
                query = query.Where(parametros => parametros.TipoDeConteudo == TipoDeConteudo);
            }
            if (IdConteudo != 0)
            {
                query = query.Where(parametros => parametros.IdDoConteudo == IdConteudo);
            }

            return query;
        }

        /// <summary>
        /// Ordering by Id gives a stable order for paging.
        /// </summary>
        public override IOrderedQueryable<ParametrosDeExecucaoOperacao> Order(IQueryable<ParametrosDeExecucaoOperacao> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
