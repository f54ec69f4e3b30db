/*
 * Searches active, visible, non-deleted PublicoAlvo records joined to their translations in the
 * default language, optionally narrowed by a case-insensitive term, and projects each match to
 * NomeIdComPai sorted by translated name. DefinaPatametros stores the lowercased term before Where
 * runs.
 */
using System.Linq;
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
	public class PublicoAlvoTermoPorNomeIdSpec : LgSelectSpecification<PublicoAlvo, NomeIdComPai>
	{
		readonly int idiomaPadrao = 1;
		private string termo = null;

		public PublicoAlvoTermoPorNomeIdSpec DefinaPatametros(string _termo = "")
		{
			// The term is lowercased here to match the lowercased columns in Where; a null term
			// stays null.
			termo = _termo?.ToLower();
			return this;
		}

		/// <summary>
		/// Lista da base que contemple a expressão passada
		/// </summary>
		public override IQueryable<NomeIdComPai> Where(IQueryable<PublicoAlvo> query)
		{
			var idiomas = Get<PublicoAlvoTraducao>();

			var publicoAlvo = from publicoAlvoo in query
							  join traducao in idiomas on publicoAlvoo.Id equals traducao.IdPublicoAlvo
							  select new { publicoAlvo = publicoAlvoo, traducao };

			// A null, empty or blank term skips this text filter.
			if (!string.IsNullOrWhiteSpace(termo))
			{
				publicoAlvo = publicoAlvo.Where(x => x.publicoAlvo.IdentificadorCliente.ToLower().Contains(termo) || x.traducao.Nome.ToLower().Contains(termo));
			}

			// Because of the inner join and this language check, a record with no translation in
			// language 1 is dropped.
			publicoAlvo = publicoAlvo.Where(x => !x.publicoAlvo.Excluido && x.publicoAlvo.Visivel && x.publicoAlvo.Ativo && x.traducao.IdIdioma == idiomaPadrao);

			return publicoAlvo.Select(x => new NomeIdComPai
			{
				Id = x.publicoAlvo.Id,
				Nome = x.traducao.Nome,
				IdPai = x.publicoAlvo.IdPai,
				Identificador = x.publicoAlvo.IdentificadorCliente ?? string.Empty
			});
		}

		public override IOrderedQueryable<NomeIdComPai> Order(IQueryable<NomeIdComPai> query)
		{
			return query.OrderBy(x => x.Nome);
		}
	}
}
