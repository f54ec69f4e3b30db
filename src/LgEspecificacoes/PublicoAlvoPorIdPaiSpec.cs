/*
 * Returns the visible, non-deleted PublicoAlvo records under one parent id, ordered by
 * IdentificadorCliente. DefineParameters sets that parent id and returns the spec for chaining.
 */
using System.Linq;
using Selsalio.Arquitetura.Specifications;
using LgModel;

namespace LgEspecificacoes
{
	public class PublicoAlvoPorIdPaiSpec : LgSpecification<PublicoAlvo>
	{
		private int IdPai { get; set; }

		public PublicoAlvoPorIdPaiSpec DefineParameters(int idPai)
		{
			IdPai = idPai;
			return this;
		}

		/// <summary>
		/// If DefineParameters is never called, IdPai stays 0.
		/// </summary>
		public override IQueryable<PublicoAlvo> Where(IQueryable<PublicoAlvo> query) => query.Where(x => x.IdPai == IdPai).Where(x => !x.Excluido && x.Visivel).Select(x => x);

		public override IOrderedQueryable<PublicoAlvo> Order(IQueryable<PublicoAlvo> query)
		{
			return query.OrderBy(x => x.IdentificadorCliente);
		}
    }
}
