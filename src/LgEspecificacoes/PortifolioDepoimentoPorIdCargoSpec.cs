/*
 * Selects portfolio testimonials tied to one position id, matching it as either the user's or the
 * author's position, ordered by Id. DefineParameters stores the id and returns the instance for
 * chaining.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PortifolioDepoimentoPorIdCargoSpec : LgFullSpecification<PortifolioDepoimento>
    {
        private int IdCargo
        {
            get;
            set;
        }

        public PortifolioDepoimentoPorIdCargoSpec DefineParameters(int id)
        {
            IdCargo = id;
            return this;
        }

        public override IQueryable<PortifolioDepoimento> Where(IQueryable<PortifolioDepoimento> query)
        {
            // A testimonial where both sides match the id still appears only once.
            return query.Where(x => x.IdUsuarioCargo == IdCargo || x.IdAutorCargo == IdCargo);
        }

        public override IOrderedQueryable<PortifolioDepoimento> Order(IQueryable<PortifolioDepoimento> query)
        {
            return query.OrderBy(x => x.Id);
        }

    }
}
