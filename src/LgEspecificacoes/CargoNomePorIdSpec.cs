/*
 * Builds a query over CargoTraducao-style rows (T_CargoTraducao) that yields the name of the cargo
 * with a given id in the base class's current language, sorted alphabetically; DefineParameters
 * sets the id before Where runs.
 */
namespace LgEspecificacoes
{
    using System.Linq;
    using LgModel;

    public class CargoNomePorIdSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<T_CargoTraducao, string>
    {
        private int Id { get; set; }

        /// <summary>
        /// Returns the same instance so the call can be chained; if it is never called, Id stays 0.
        /// </summary>
        public CargoNomePorIdSpec DefineParameters(int id) 
        {
            this.Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<T_CargoTraducao> query)
        {
            return query
                .Where(x => x.IdCargo == Id && x.IdIdioma == this.IdiomaCorrenteId)
                .Select(x => x.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
