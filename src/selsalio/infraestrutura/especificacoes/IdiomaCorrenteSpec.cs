/*
 * Finds the Idioma rows whose Sigla equals the given one, ignoring case under the current culture,
 * ordered by Id.
 */
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace selsalio.infraestrutura.especificacoes
{
    class IdiomaCorrenteSpec : LgSpecification<Idioma>
    {
        public string Sigla { get; set; }
        /// <summary>
        /// Sets the Sigla that Where compares against and returns the spec for chaining; call it
        /// before the query runs.
        /// </summary>
        public IdiomaCorrenteSpec DefinaPatametros(string sigla)
        {
            Sigla = sigla;
            return this;
        }

        public override IQueryable<Idioma> Where(IQueryable<Idioma> query)
        {
            return query.Where(x => x.Sigla.Equals(Sigla, StringComparison.CurrentCultureIgnoreCase));
        }

        public override IOrderedQueryable<Idioma> Order(IQueryable<Idioma> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
