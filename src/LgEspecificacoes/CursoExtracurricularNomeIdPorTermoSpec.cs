/*
 * Filters extracurricular courses by a case-insensitive substring of their name and projects each
 * match to a NomeId holding Id and Nome, sorted by name. DefineParameters must be called first to
 * store the lowercased term. Where then builds the filter and projection, and Order sorts the
 * projected rows.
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


    public class CursoExtracurricularNomeIdPorTermoSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<CursoExtracurricular, NomeId>
    {
        private string Termo { get; set; }

        public CursoExtracurricularNomeIdPorTermoSpec DefineParameters(string termo = "")
        {
            // The term is lowercased once here, so Where compares it directly against lowered
            // names. A null term stays null and disables the filter.
            Termo = termo?.ToLower();
            return this;
        }

        /// <summary>
        /// Define a busca através do termo
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Consulta com a busca aplicada</returns>
        public override IQueryable<NomeId> Where(IQueryable<CursoExtracurricular> query)
        {
            // A blank or whitespace-only term skips the filter, so every named course is returned.
            // For example, "  " matches all courses.
            if (!String.IsNullOrWhiteSpace(Termo))
            {
                query = query.Where(curso => curso.Nome.ToLower().Contains(Termo));
            }

            // Applied whether or not a term was given, so courses with no name never appear in the
            // result.
            query = query.Where(curso => curso.Nome != null);
                                  
            var result = query.Select(curso => new NomeId 
                                               { 
                                                Id   = curso.Id, 
                                                Nome = curso.Nome });

            return result;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
