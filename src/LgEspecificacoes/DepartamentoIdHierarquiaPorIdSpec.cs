/*
 * Projects departments whose id is in a given list to IdHierarquia pairs of id and hierarchy,
 * ordered by id. DefineParameters stores the list, and Where uses it as a Contains filter over
 * department ids.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using selsalio.infraestrutura.especificacoes;

    public class DepartamentoIdHierarquiaPorIdSpec : LgFullSelectSpecification<Departamento, IdHierarquia>
    {
        private IList<int> Ids { get; set; }

        public DepartamentoIdHierarquiaPorIdSpec DefineParameters(IList<int> id)
        {
            // The list is stored as given, not copied, and Where needs it set. An empty list
            // matches no department.
            Ids = id;
            return this;
        }

        /// <summary>
        /// Constrói a query de filtro com as regras da especificação
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Query</returns>
        public override IQueryable<IdHierarquia> Where(IQueryable<Departamento> query)
        {

            // Each department whose id appears in the list yields one row. Duplicate ids in the
            // list do not duplicate rows.
            var ret = query
                        .Where(x => Ids.Contains(x.Id))
                        .Select(x => new IdHierarquia
                        {
                            Id = x.Id,
                            Hierarquia = x.Hierarquia
                        });
            return ret;
        }
        public override IOrderedQueryable<IdHierarquia> Order(IQueryable<IdHierarquia> query)
        {
            // This orders by the id column.
            return query.OrderBy(x => x.Id);
        }

    }
}
