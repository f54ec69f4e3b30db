/*
 * Finds CargoTraducao rows for one IdCargo, optionally limited to one language, and orders them by
 * IdCargo. DefineParameters records whether a language was given; when none was, Where returns the
 * cargo's translations in every language.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class CargoTraducaoPorIdCargoSpec : LgFullSpecification<CargoTraducao>
    {
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        private bool IdIdiomaIgualNull { get; set; }

        public CargoTraducaoPorIdCargoSpec DefineParameters(int id, int? idIdioma = null)
        {
            this.Id = id;
            this.IdIdioma = idIdioma ?? IdiomaCorrenteId;
            // When idIdioma is omitted, IdIdioma still falls back to IdiomaCorrenteId, but this
            // flag makes Where skip the language filter; for example, DefineParameters(5) matches
            // every translation of cargo 5.
            this.IdIdiomaIgualNull = !idIdioma.HasValue;
            return this;
        }

        public override IQueryable<CargoTraducao> Where(IQueryable<CargoTraducao> query)
        {
            if (IdIdiomaIgualNull) {
                return query.Where(x => x.IdCargo == this.Id);
            }
            return query.Where(x => x.IdCargo == this.Id && x.IdIdioma == this.IdIdioma);
        }

        public override IOrderedQueryable<CargoTraducao> Order(IQueryable<CargoTraducao> query)
        {
            return query.OrderBy(x => x.IdCargo);
        }
    }
}
