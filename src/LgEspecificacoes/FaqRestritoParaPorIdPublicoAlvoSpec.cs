/*
 * Selects the FAQ restriction rows for one target audience, using the id stored by
 * DefineParameters, and orders them by FAQ id.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class FaqRestritoParaPorIdPublicoAlvoSpec : LgFullSpecification<FaqRestritoPara>
	{
		private int IdPublicoAlvo { get; set; }
		
		public FaqRestritoParaPorIdPublicoAlvoSpec DefineParameters(
			int idPublicoAlvo
		)
		{
			// Left at 0 when DefineParameters is not called, so Where would then match only rows
			// with audience 0.
			this.IdPublicoAlvo = idPublicoAlvo;
			return this;
		}
		
		public override IQueryable<FaqRestritoPara> Where(IQueryable<FaqRestritoPara> query)
		{
			return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo);
		}
		
		public override IOrderedQueryable<FaqRestritoPara> Order(IQueryable<FaqRestritoPara> query)
		{
			return query.OrderBy(x => x.IdFaq);
		}
	}
}
