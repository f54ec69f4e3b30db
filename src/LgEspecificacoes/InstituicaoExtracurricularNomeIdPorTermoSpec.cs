/*
 * Lists extracurricular institutions as id-and-name pairs sorted by name. The list can be narrowed
 * by a case-insensitive name term and, by default, is limited to active institutions.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
	public class InstituicaoExtracurricularNomeIdPorTermoSpec : LgFullSelectSpecification<InstituicaoExtracurricular, NomeId>
	{
		private string Termo { get; set; }
		private bool ExibirInativos { get; set; }
		
		public InstituicaoExtracurricularNomeIdPorTermoSpec DefineParameters(string termo = "", bool exibirInativos = false)
		{
			// Lowercased once here so Where can compare it with lowercased names; a null or empty
			// term applies no name filter.
			this.Termo = termo?.ToLower();
			this.ExibirInativos = exibirInativos;
			return this;
		}
		
		public override IQueryable<NomeId> Where(IQueryable<InstituicaoExtracurricular> query)
		{
			if (!string.IsNullOrEmpty(this.Termo))
			{
				query = query.Where(instituicao => instituicao.Nome.ToLower().Contains(this.Termo));
			}
			if (!this.ExibirInativos)
			{
				// Status is held as text and compared with the name of EnumTipoStatus.Ativo.
				query = query.Where(instituicao => instituicao.Status.Equals(EnumTipoStatus.Ativo.ToString()));
			}
			
			var result = query.Select(instituicao => new NomeId() { Id = instituicao.Id, Nome = instituicao.Nome });
			
			return result;
		}
		
		public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
		{
			return query.OrderBy(x => x.Nome);
		}
	}
}
