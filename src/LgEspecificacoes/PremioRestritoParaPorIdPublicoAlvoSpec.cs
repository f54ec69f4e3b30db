/*
 * Selects the prize restriction rows that are tied to one target-audience id and sorts them by
 * prize id.
 */
using System.Linq;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class PremioRestritoParaPorIdPublicoAlvoSpec : LgFullSpecification<PremioRestritoPara>
    {

        private int IdPublicoAlvo { get; set; }


        public PremioRestritoParaPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            return this;
        }

        public override IQueryable<PremioRestritoPara> Where(IQueryable<PremioRestritoPara> query)
        {
            // This is a plain equality match with no zero or removal check, so every row with that
            // IdPublicoAlvo is returned.
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo);
        }

        public override IOrderedQueryable<PremioRestritoPara> Order(IQueryable<PremioRestritoPara> query)
        {
            return query.OrderBy(x => x.IdPremio);
        }
    }
}
