/*
 * Builds a query of extracurricular courses joined to their portfolio entries, projects them into
 * view models and sorts them by name. A caller sets filters through one of the two
 * DefineParameters overloads, which keep the values in private properties until Where builds the
 * query. Filters go either on the course set or on a portfolio set fetched through Get. The two
 * sets are inner-joined on course id, and joined again to matching institutions when a supplier
 * text is given.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgEntidades;
using LgModel;

namespace LgEspecificacoes
{
	public class CursoExtracurricularPorTermoSpec : LgFullSelectSpecification<CursoExtracurricular, VMCursoExtracurricular>
	{
		private string Termo { get; set; }
		private string Origem { get; set; }
		private string Segmentacao { get; set; }
		private string Fornecedor { get; set; }
		private decimal CargaHoraria { get; set; }
		private Idioma Idioma { get; set; }
		private int? Id { get; set; }
		
		public CursoExtracurricularPorTermoSpec DefineParameters(int? id = null)
		{
			this.Id = id;
			return this;
		}
		
		public CursoExtracurricularPorTermoSpec DefineParameters(
			string termo = "",
			EnumTipoDeIniciativa origem = EnumTipoDeIniciativa.Nenhum,
			string fornecedor = "",
			EnumTipoDeSegmentacao segmentacao = EnumTipoDeSegmentacao.Nenhum,
			decimal cargaHoraria = 0,
			Idioma idioma = null
		)
		{
			// Lowercased once here so Where can compare it with lowercased course names; for
			// example "Excel" becomes "excel" and matches "Curso de EXCEL".
			this.Termo = termo?.ToLower();
			// Enums are kept as their names; "Nenhum", the default, is the no-filter marker Where
			// checks for.
			this.Origem = origem.ToString();
			this.Fornecedor = fornecedor;
			this.Segmentacao = segmentacao.ToString();
			this.CargaHoraria = cargaHoraria;
			this.Idioma = idioma ?? new Idioma() { Id = 1, Sigla = "pt-BR" };
			
			return this;
		}
		
		public override IQueryable<VMCursoExtracurricular> Where(IQueryable<CursoExtracurricular> query)
		{
			var portifolios = this.Get<PortifolioCursoExtracurricular>();
			
			// A positive id skips the term, origin and segmentation filters below, but hour and
			// supplier filters still apply. If only the id overload was called, Termo, Origem and
			// Segmentacao stay null, and the null checks below handle that.
			if (this.Id != null && this.Id > 0)
			{
				query = query.Where(curso => curso.Id == this.Id.Value);
			}
			else
			{
				if (!string.IsNullOrEmpty(this.Termo)) { query = query.Where(curso => curso.Nome.ToLower().Contains(this.Termo)); }
				if (this.Origem != null && !this.Origem.Equals(LgEnumeradores.EnumTipoDeIniciativa.Nenhum.ToString())) { portifolios = portifolios.Where(portifolio => this.Origem.Equals(portifolio.Origem)); }
				if (this.Segmentacao != null && !this.Segmentacao.Equals(LgEnumeradores.EnumTipoDeSegmentacao.Nenhum.ToString())) { portifolios = portifolios.Where(portifolio => this.Segmentacao.Equals(portifolio.Segmentacao)); }
			}

			// Zero hours, the default, means no hour filter.
			if (this.CargaHoraria > 0) { portifolios = portifolios.Where(portifolio => portifolio.CargaHoraria == this.CargaHoraria); }

			// Inner join: courses with no matching portfolio drop out, and a course with several
			// matching portfolio entries appears once per entry.
			var cursoPortifolio = query.Join(portifolios, cursoExtracurricular => cursoExtracurricular.Id, portifolio => portifolio.IdCursoExtracurricular, (curso, portifolio) => new { curso, portifolio });

			if (!string.IsNullOrEmpty(this.Fornecedor))
			{
				// The supplier text is matched as given, without the lowercasing applied to the
				// term.
				var fornecedores = this.Get<InstituicaoExtracurricular>().Where(fornecedor => fornecedor.Nome.Contains(this.Fornecedor));

				var result = cursoPortifolio
				.Join(fornecedores, entidade => entidade.portifolio.IdInstituicaoExtracurricular, fornecedor => fornecedor.Id, (entidade, fornecedor) => new { entidade.curso, entidade.portifolio, fornecedor })
				.Select(resultado => new VMCursoExtracurricular
				{
					Id = resultado.curso.Id,
					Nome = resultado.curso.Nome,
					Status = resultado.portifolio.Status,
					CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
				});

				return result;
			}
			else
			{
				var result = cursoPortifolio
				.Select(resultado => new VMCursoExtracurricular
				{
					Id = resultado.curso.Id,
					Nome = resultado.curso.Nome,
					Status = resultado.portifolio.Status,
					CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
				});

				return result;
			}


		}
		
		public override IOrderedQueryable<VMCursoExtracurricular> Order(IQueryable<VMCursoExtracurricular> query)
		{
			return query.OrderBy(x => x.Nome);
		}
	}
}
