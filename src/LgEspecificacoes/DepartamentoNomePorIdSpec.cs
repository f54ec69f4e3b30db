/*
 * Builds a query over T_DepartamentoTraducao rows that yields the name of the departamento with a
 * given id in the base class's current language, sorted alphabetically; DefineParameters sets the
 * id before Where runs.
 */
namespace LgEspecificacoes
{
    using System.Linq;
    using LgModel;

    public class DepartamentoNomePorIdSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<T_DepartamentoTraducao, string>
    {
        private int Id { get; set; }

        /// <summary>
        /// Returns the same instance so the call can be chained; if it is never called, Id stays 0
        /// and the query matches departamento 0.
        /// </summary>
        public DepartamentoNomePorIdSpec DefineParameters(int id) 
        {
            this.Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<T_DepartamentoTraducao> query)
        {
            return query
                .Where(x => x.IdDepartamento == Id && x.IdIdioma == this.IdiomaCorrenteId)
                .Select(x => x.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
