/*
 * Selects open user-to-audience links (no DataFinal) whose audience id is in a list the caller
 * supplies, ordered by audience id. DefinaParametros stores the list that Where reads.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class UsuarioPublicoAlvoPorMultiplosPublicosAlvoSpec : LgFullSpecification<UsuarioPublicoAlvo>
    {
        public List<int> IdsPublicoAlvo { get; set; }

        public UsuarioPublicoAlvoPorMultiplosPublicosAlvoSpec DefinaParametros(List<int> idsPublicoAlvo)
        {
            IdsPublicoAlvo = idsPublicoAlvo;
            return this;
        }

        public override IQueryable<UsuarioPublicoAlvo> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            // An empty list matches no link, so the result is empty.
            return query.Where(x => x.DataFinal == null && IdsPublicoAlvo.Contains(x.IdPublicoAlvo));
        }

        public override IOrderedQueryable<UsuarioPublicoAlvo> Order(IQueryable<UsuarioPublicoAlvo> query)
        {
            return query.OrderBy(x => x.IdPublicoAlvo);
        }
    }
}
