/*
 * Selects the RegraDePublicoAlvo rows that belong to the target whose id is set through
 * DefinaParametros, ordered by their Id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class RegraPublicoAlvoPorPublicoAlvoSpec : LgFullSpecification<RegraDePublicoAlvo>
    {
        public int PublicoAlvo { get; set; }
           
        /// <summary>
        /// Returns this for chaining; PublicoAlvo stays 0 until it is set, so only rules with
        /// PublicoAlvoId 0 would match.
        /// </summary>
        public RegraPublicoAlvoPorPublicoAlvoSpec DefinaParametros(int publicoAlvo)
        {
            PublicoAlvo = publicoAlvo;
            return this;
        }

        public override IQueryable<RegraDePublicoAlvo> Where(IQueryable<RegraDePublicoAlvo> query)
        {
            return query.Where(x => x.PublicoAlvoId == PublicoAlvo);
        }

        public override IOrderedQueryable<RegraDePublicoAlvo> Order(IQueryable<RegraDePublicoAlvo> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

}
