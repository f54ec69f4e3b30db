/*
 * Returns the Visibilidade text of the course whose id DefineParameters stored, projecting just
 * that column instead of the whole entity; the result is ordered by the text itself.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class CursoVisibilidadePorIdSpec : LgFullSelectSpecification<Curso, string>
	{
		private int IdCurso { get; set; }
		
		public CursoVisibilidadePorIdSpec DefineParameters(
			int idDoCurso
		)
		{
			this.IdCurso = idDoCurso;
			return this;
		}

		public override IQueryable<string> Where(IQueryable<Curso> query)
		{
			return query.Where(curso => curso.Id == IdCurso).Select(x => x.Visibilidade);
		}
		
		public override IOrderedQueryable<string> Order(IQueryable<string> query)
		{
			return query.OrderBy(x => x);
		}
	}
}
