/*
 * Selects the rows that tie courses to one target audience and lists them by course id.
 * DefineParameters stores the audience id for Where.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class CursoRestritoParaPorIdPublicoAlvoSpec : LgFullSpecification<CursoRestritoPara>
	{
		private int IdPublicoAlvo { get; set; }
		
		public CursoRestritoParaPorIdPublicoAlvoSpec DefineParameters(
			int idDoPublicoAlvo
		)
		{
			// Must be set before Where runs; otherwise the id stays 0 and only rows with audience
			// 0 match.
			this.IdPublicoAlvo = idDoPublicoAlvo;
			return this;
		}
		
		public override IQueryable<CursoRestritoPara> Where(IQueryable<CursoRestritoPara> query)
		{
			return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo);
		}
		
		public override IOrderedQueryable<CursoRestritoPara> Order(IQueryable<CursoRestritoPara> query)
		{
			return query.OrderBy(x => x.IdCurso);
		}
	}
}
