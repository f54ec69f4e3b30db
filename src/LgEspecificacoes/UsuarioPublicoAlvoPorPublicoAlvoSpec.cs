/*
 * Lists the user memberships of one target audience that have no DataFinal, ordered by row id.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioPublicoAlvoPorPublicoAlvoSpec : LgFullSpecification<UsuarioPublicoAlvo>
    {
        /// <summary>
        /// Public, so it can also be set directly instead of through DefinaParametros.
        /// </summary>
        public int IdPublicoAlvo { get; set; }

        public UsuarioPublicoAlvoPorPublicoAlvoSpec DefinaParametros(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            return this;
        }

        public override IQueryable<UsuarioPublicoAlvo> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            // Rows whose DataFinal is set are dropped even if their IdPublicoAlvo matches.
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo && x.DataFinal == null);
        }

        public override IOrderedQueryable<UsuarioPublicoAlvo> Order(IQueryable<UsuarioPublicoAlvo> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
