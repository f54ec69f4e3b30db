/*
 * Filters PublicoAlvo records that are not marked deleted down to one content id and content type,
 * ordered by IdentificadorCliente. DefinaPatametros must run before Where, or both filter values
 * keep their defaults.
 */
using System.Linq;
using Selsalio.Arquitetura.Specifications;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class PublicoAlvoPorConteudoSpec : LgSpecification<PublicoAlvo>
	{
		private int ConteudoId;
		private EnumTipoConteudoParaOperacao TipoDeConteudo;

		public PublicoAlvoPorConteudoSpec DefinaPatametros(int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo)
		{
			ConteudoId = idConteudo;
			TipoDeConteudo = tipoDeConteudo;
			return this;
		}

		public override IQueryable<PublicoAlvo> Where(IQueryable<PublicoAlvo> query)
		{
			// Both the id and the type must match, so an id alone never selects a row.
			return query
				.Where(publicoAlvo => publicoAlvo.TipoDeConteudo == TipoDeConteudo && publicoAlvo.ConteudoId == ConteudoId && !publicoAlvo.Excluido);
        }

        public override IOrderedQueryable<PublicoAlvo> Order(IQueryable<PublicoAlvo> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
