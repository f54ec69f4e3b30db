/*
 * Selects the translation rows of one role, either in one language or in every language.
 * DefineParameters records whether a language was passed; when none was, Where matches only the
 * role id, and the IdiomaCorrenteId stored in IdIdioma plays no part.
 */
using LgModel;
using System.Linq;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class CargoT_TraducaoPorIdCargoSpec : LgFullSpecification<T_CargoTraducao>
    {
        int Id { get; set; }
        int IdIdioma { get; set; }
        public bool IdIdiomaIgualNull { get; set; }

        public CargoT_TraducaoPorIdCargoSpec DefineParameters(int id, int? idIdioma = null)
        {
            Id = id;
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            IdIdiomaIgualNull = idIdioma == null;
            return this;
        }

        public override IQueryable<T_CargoTraducao> Where(IQueryable<T_CargoTraducao> query)
        {
            // Example: DefineParameters(7) returns every translation of role 7, while
            // DefineParameters(7, 2) returns only the one with IdIdioma 2.
            if (IdIdiomaIgualNull)
            {
                return query.Where(x => (x.IdCargo == Id));
            }
            return query.Where(x => (x.IdCargo == Id && x.IdIdioma == IdIdioma));
        }

        public override IOrderedQueryable<T_CargoTraducao> Order(IQueryable<T_CargoTraducao> query)
        {
            return query.OrderBy(x => x.IdCargo);
        }
    }

}
