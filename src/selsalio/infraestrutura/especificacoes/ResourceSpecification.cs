/*
 * Filters LgResource rows by language Sigla, then by Nome when a name is given, or else by Valor.
 * Nome wins when both are set: nome "titulo" with valor "x" filters on Nome only. Results are
 * ordered by Nome.
 */
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace selsalio.infraestrutura.especificacoes
{
    public class ResourceSpecification : LgSpecification<LgResource>
    {
        private string Nome, Valor, Sigla;

        /// <summary>
        /// Stores the three filter values and returns the spec for chaining; Where reads them when
        /// the query runs.
        /// </summary>
        public ResourceSpecification DefinaPatametros(string nome, string valor, string sigla)
        {
            Nome = nome;
            Valor = valor;
            Sigla = sigla;
            return this;
        }

        public override IQueryable<LgResource> Where(IQueryable<LgResource> query)
        {
            // The Sigla filter always applies, even when Nome and Valor are both blank.
            query = query.Where(resource => resource.Sigla.Equals(Sigla, StringComparison.CurrentCultureIgnoreCase));

            if (!string.IsNullOrWhiteSpace(Nome))
            {
                query = query.Where(x => x.Nome.Equals(Nome, StringComparison.CurrentCultureIgnoreCase));
            }
            else if (!string.IsNullOrWhiteSpace(Valor))
            {
                query = query.Where(x => x.Valor.Equals(Valor, StringComparison.CurrentCultureIgnoreCase));
            }
            return query;
        }

        public override IOrderedQueryable<LgResource> Order(IQueryable<LgResource> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
