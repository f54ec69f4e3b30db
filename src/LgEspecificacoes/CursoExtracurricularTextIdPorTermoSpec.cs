/*
 * Finds courses whose name contains a search term, ignoring case, and projects them into TextId
 * pairs of Id and name sorted by name. DefineParameters lowercases and stores the term for Where
 * to apply.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class CursoExtracurricularTextIdPorTermoSpec : LgFullSelectSpecification<CursoExtracurricular, TextId>
    {
        string Termo { get; set; }

        public CursoExtracurricularTextIdPorTermoSpec DefineParameters(string termo = "")
        {
            Termo = termo?.ToLower();

            return this;
        }

        public override IQueryable<TextId> Where(IQueryable<CursoExtracurricular> query)
        {
            // A null, empty or whitespace-only term skips the name filter, so every course with a
            // non-null name is returned.
            if (!String.IsNullOrWhiteSpace(Termo))
            {
                // Both sides are lowercased, so termo "Excel" becomes "excel" and matches a course
                // named "Curso de EXCEL".
                query = query.Where(curso => curso.Nome.ToLower().Contains(Termo));
            }

            query = query.Where(curso => curso.Nome != null);

            var obj = query.Select(curso => new TextId()
            {
                Id = curso.Id,
                Text = curso.Nome
            });

            return obj;
        }
        
        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(x => x.Text);
        }
    }
}
