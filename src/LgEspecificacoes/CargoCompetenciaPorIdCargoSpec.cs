/*
 * Selects CargoCompetencia rows linked to one IdCargo and orders them by Id. The id comes from
 * DefineParameters, which stores it and returns this, so creating the object and setting its
 * parameter can be chained in one expression.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class CargoCompetenciaPorIdCargoSpec : LgFullSpecification<CargoCompetencia>
    {
        private int IdCargo { get; set; }

        public CargoCompetenciaPorIdCargoSpec DefineParameters(int id)
        {
            this.IdCargo = id;
            return this;
        }

        public override IQueryable<CargoCompetencia> Where(IQueryable<CargoCompetencia> query)
        {
            return query.Where(x => x.IdCargo == this.IdCargo);
        }

        public override IOrderedQueryable<CargoCompetencia> Order(IQueryable<CargoCompetencia> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
