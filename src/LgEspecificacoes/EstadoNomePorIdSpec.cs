/*
 * Selects the Nome of the Estado whose Id equals the value given to DefineParameters, sorted
 * alphabetically, and yields nothing when no state has that Id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class EstadoNomePorIdSpec : LgFullSelectSpecification<Estado, string>
    {
        private int Id { get; set; }

        /// <summary>
        /// Returns this so the call can be chained; if it is never called, Id stays 0.
        /// </summary>
        public EstadoNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<Estado> query)
        {
            return query.Where(x => x.Id == Id).Select(x => x.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
