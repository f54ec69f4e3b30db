/*
 * Query specification over LgResource that keeps resources whose Sigla matches, narrowed by names
 * or else by values, ordered by Nome.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Selsalio.Arquitetura.Specifications;
using LgEntidades;

namespace selsalio.infraestrutura.especificacoes
{
    public class ResourcesSpecification : LgSpecification<LgResource>
    {
        private List<string> Nomes;
        private List<string> Valores;
        private string Sigla;

        /// <summary>
        /// Must be called before Where; nomes and valores must be non-null since Where calls Any on
        /// them. Returns this for chaining.
        /// </summary>
        public ResourcesSpecification DefinaPatametros(List<string> nomes, List<string> valores, string sigla)
        {
            Nomes = nomes;
            Valores = valores;
            Sigla = sigla;
            return this;
        }

        public override IQueryable<LgResource> Where(IQueryable<LgResource> query)
        {
            query = query.Where(resource => resource.Sigla.Equals(Sigla, StringComparison.CurrentCultureIgnoreCase));
            // Names take precedence: valores apply only when nomes is empty, and with both empty
            // every resource of the sigla is returned. All comparisons ignore case under the
            // current culture.
            if (Nomes.Any())
            {
                query = query.Where(x => Nomes.Any(nomeParam => x.Nome.Equals(nomeParam, StringComparison.CurrentCultureIgnoreCase)));
            }
            else if (Valores.Any())
            {
                query = query.Where(x => Valores.Any(valorParam => x.Valor.Equals(valorParam, StringComparison.CurrentCultureIgnoreCase)));
            }

            return query;
        }

        public override IOrderedQueryable<LgResource> Order(IQueryable<LgResource> query)
        {
            return query.OrderBy(x => x.Nome);
        }

    }
}
