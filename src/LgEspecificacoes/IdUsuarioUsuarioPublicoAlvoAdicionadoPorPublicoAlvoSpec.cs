/*
 * Builds a query of the ids of users whose link to one target audience is still open (no
 * DataFinal), sorted ascending. DefinaParametros sets the two properties that Where reads, so it
 * must run before Where. The optional flag narrows the result to the links with the latest
 * DataInicial.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class IdUsuarioUsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec : LgFullSelectSpecification<UsuarioPublicoAlvo, int>
    {
        public int IdPublicoAlvo { get; set; }
        public bool SomenteUltimosInseridos { get; set; }

        public IdUsuarioUsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec DefinaParametros(int idPublicoAlvo, bool somenteUltimosInseridos = false)
        {
            IdPublicoAlvo = idPublicoAlvo;
            SomenteUltimosInseridos = somenteUltimosInseridos;
            return this;
        }

        public override IQueryable<int> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            var results = query.Where(publico => publico.IdPublicoAlvo == IdPublicoAlvo && publico.DataFinal == null);

            if (SomenteUltimosInseridos && results.Any())
            {
                // Max runs as a separate query at this point, and the Any check keeps it off an
                // empty set. Ties are kept: every open link sharing the latest DataInicial is
                // returned.
                var maxDataInicializacao = results.Max(publico => publico.DataInicial);
                var retorno = results.Where(usuarioPublicoAlvo => usuarioPublicoAlvo.DataInicial >= maxDataInicializacao).Select(usuarioPublicoAlvo => usuarioPublicoAlvo.IdUsuario);

                return retorno;
            }
            else
            {
                return results.Select(usuarioPublicoAlvo => usuarioPublicoAlvo.IdUsuario);
            }

        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
