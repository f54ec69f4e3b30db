/*
 * Finds extracurricular courses whose name equals a given term, ignoring case, excluding courses
 * without a name, and orders them by name. DefineParameters stores the lowercased term, and Where
 * applies the filters.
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


    public class CursoExtracurricularPorNomeSpec : selsalio.infraestrutura.especificacoes.LgFullSpecification<CursoExtracurricular>
    {
        private string Termo { get; set; }

        public CursoExtracurricularPorNomeSpec DefineParameters(string termo = "")
        {
            Termo = termo?.ToLower();
            return this;
        }

        /// <summary>
        /// Define a busca através do nome
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Consulta com a busca aplicada</returns>
        public override IQueryable<CursoExtracurricular> Where(IQueryable<CursoExtracurricular> query)
        {
            // Null names are dropped in every case, even when no term is set.
            query = query.Where(curso => curso.Nome != null);
            // A blank term skips the equality filter and returns all named courses. With "Math",
            // only names that lowercase to exactly "math" match, not names that merely contain it.
            if (!String.IsNullOrWhiteSpace(Termo))
            {
                query = query.Where(curso => curso.Nome.ToLower() == Termo.ToLower());
            }

            return query;
        }
        public override IOrderedQueryable<CursoExtracurricular> Order(IQueryable<CursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
