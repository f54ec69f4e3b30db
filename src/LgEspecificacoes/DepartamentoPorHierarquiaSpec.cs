/*
 * Returns departments whose hierarchy string contains a given fragment, ordered by
 * IdentificadorCliente. DefineParameters stores the fragment that Where matches against.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class DepartamentoPorHierarquiaSpec : LgSpecification<Departamento>
    {
        private string Hierarquia { get; set; }

        public DepartamentoPorHierarquiaSpec DefineParameters(string hierarquia)
        {
            this.Hierarquia = hierarquia;
            return this;
        }

        /// <summary>
        /// Constrói a query de filtro com as regras da especificação.
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Query</returns>
        public override IQueryable<Departamento> Where(IQueryable<Departamento> query)
        {
            // This is a substring match, so the fragment can match anywhere in the hierarchy. For
            // example, "12" also matches any hierarchy containing "112". The Select is an identity
            // projection.
            var ret = query
                        .Where(x => x.Hierarquia.Contains(this.Hierarquia))
                        .Select(x => x);

            return ret;
        }
        public override IOrderedQueryable<Departamento> Order(IQueryable<Departamento> query)
        {
            // Ordering uses IdentificadorCliente rather than Id.
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
