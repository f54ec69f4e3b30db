/*
 * Selects forum subtopic restriction rows for one subtopic and one restriction type, using both
 * values stored by DefineParameters before Where runs.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgEspecificacoes
{
	public class ForumSubtemaRestritoParaPorIdSubtemaSpec : LgFullSpecification<ForumSubtemaRestritoPara>
	{
		private int IdSubtema { get; set; }
		private EnumForumSubtemaRestricaoTipo TipoRestricao { get; set; }
		
		public ForumSubtemaRestritoParaPorIdSubtemaSpec DefineParameters(
			int idSubtema,
			EnumForumSubtemaRestricaoTipo tipoDaRestricao
		)
		{
			this.IdSubtema = idSubtema;
			this.TipoRestricao = tipoDaRestricao;
			return this;
		}
		
		public override IQueryable<ForumSubtemaRestritoPara> Where(IQueryable<ForumSubtemaRestritoPara> query)
		{
			// As in the audience-based spec, types are compared by their string forms rather than
			// as enum values.
			return query.Where(x => x.IdForumSubtema == IdSubtema && x.Tipo.ToString() == TipoRestricao.ToString());
		}
		
		public override IOrderedQueryable<ForumSubtemaRestritoPara> Order(IQueryable<ForumSubtemaRestritoPara> query)
		{
			// All kept rows share the same IdForumSubtema, so this ordering does not tell them
			// apart.
			return query.OrderBy(x => x.IdForumSubtema);
		}
	}
}
