/*
 * Selects the link rows between one course and one target audience by matching both ids at once.
 * DefineParameters must set the ids before the query runs.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class CursoIndicadoParaPorCursoEPublicoAlvoSpec : LgFullSpecification<CursoIndicadoPara>
	{
		private int IdPublicoAlvo { get; set; }
		private int IdCurso { get; set; }
		
		public CursoIndicadoParaPorCursoEPublicoAlvoSpec DefineParameters(
			int idCurso,
			int idPublicoAlvo
			)
		{
			this.IdCurso = idCurso;
			this.IdPublicoAlvo = idPublicoAlvo;
			return this;
		}
		
		public override IQueryable<CursoIndicadoPara> Where(IQueryable<CursoIndicadoPara> query)
		{
			return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo && x.IdCurso == IdCurso);
		}
		
		public override IOrderedQueryable<CursoIndicadoPara> Order(IQueryable<CursoIndicadoPara> query)
		{
			// Every row kept by Where shares the same IdCurso, so this ordering leaves their
			// relative order to the data source.
			return query.OrderBy(x => x.IdCurso);
		}
	}
}
