/*
 * Selects forum subtopic restriction rows whose IdRestricao equals the given audience id and whose
 * type matches the given restriction type, ordered by subtopic id.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class ForumSubtemaRestritoParaPorIdPublicoAlvoSpec : LgFullSpecification<ForumSubtemaRestritoPara>
	{
		private int IdPublicoAlvo { get; set; }
		private EnumForumSubtemaRestricaoTipo TipoRestricao { get; set; }
		
		public ForumSubtemaRestritoParaPorIdPublicoAlvoSpec DefineParameters(
			int idPublicoAlvo,
			EnumForumSubtemaRestricaoTipo tipoDaRestricao
		)
		{
			this.IdPublicoAlvo = idPublicoAlvo;
			this.TipoRestricao = tipoDaRestricao;
			return this;
		}
		
		public override IQueryable<ForumSubtemaRestritoPara> Where(IQueryable<ForumSubtemaRestritoPara> query)
		{
			// Types are compared by their string forms, so a row matches when the text of Tipo
			// equals the name of the requested enum member.
			return query.Where(x => x.IdRestricao == IdPublicoAlvo && x.Tipo.ToString() == TipoRestricao.ToString());
		}
		
		public override IOrderedQueryable<ForumSubtemaRestritoPara> Order(IQueryable<ForumSubtemaRestritoPara> query)
		{
			return query.OrderBy(x => x.IdForumSubtema);
		}
	}
}
