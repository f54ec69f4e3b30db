/*
 * Filters course-category links by any mix of course ids, category ids, a course-name fragment and
 * a category-name fragment, returning the matching entities ordered by Id. Each filter is applied
 * only when its parameter is non-empty, and all applied filters must hold together; with no
 * parameters every link is returned. The name filters join against other queries obtained through
 * Get. DefineParameters must run first to set the lowercased terms and the lists.
 */
using System.Collections.Generic;
 

using System.Linq;
using LgEspecificacoes;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;

namespace LgEspecificacoes
{
    public class CursoExtracurricularCursoCategoriaPorTermoSpec : LgFullSpecification<CursoExtracurricularCursoCategoria>
    {
        private string NomeCategoria { get; set; }
        private string NomeCurso { get; set; }
        private List<int> IdCursos { get; set; }
        private List<int> IdCategorias { get; set; }
        private Idioma Idioma { get; set; }

        public CursoExtracurricularCursoCategoriaPorTermoSpec DefineParameters(
            List<int> idCursos = null,
            string nomeCurso = "",
            List<int> idCategorias = null,
            string nomeCategoria = "",
            Idioma idioma = null)
        {
            NomeCategoria = nomeCategoria?.ToLower();
            NomeCurso = nomeCurso?.ToLower();
            // The language only affects the category-name filter; without one a built-in Idioma
            // with Id 1 is used.
            Idioma = idioma ?? new Idioma { Id = 1, Sigla = "pt-BR" };
            IdCursos = idCursos ?? new List<int>();
            IdCategorias = idCategorias ?? new List<int>();
            return this;
        }

        public override IQueryable<CursoExtracurricularCursoCategoria> Where(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            // Links whose IdCategoriaUnica is null are dropped before the cast, so they never
            // match a category id.
            if (IdCategorias.Any())
                query = query.Where(entidade =>
                    entidade.IdCategoriaUnica != null && IdCategorias.Contains((int)entidade.IdCategoriaUnica));

            if (IdCursos.Any())
                query = query.Where(entidade => IdCursos.Contains(entidade.IdCursoExtracurricular));

            if (!string.IsNullOrWhiteSpace(NomeCurso))
            {
                var cursosQuery = Get<CursoExtracurricular>();

                // Lowercasing both sides makes the match case-insensitive.
                cursosQuery = cursosQuery.Where(curso => curso.Nome.ToLower().Contains(NomeCurso));

                query = query.Join(cursosQuery,
                    aluno => aluno.IdCursoExtracurricular,
                    curso => curso.Id,
                    (entidade, curso) => entidade);
            }

            if (!string.IsNullOrWhiteSpace(NomeCategoria))
            {
                var categoriasQuery = Get<CursoCategoriaTraducao>();

                categoriasQuery = categoriasQuery
                    .Where(categoria => categoria.Nome.ToLower().Contains(NomeCategoria))
                    .Where(categoria => categoria.IdIdioma == Idioma.Id);

                // Joins on IdCursoCategoria, not IdCategoriaUnica; a link appears once per
                // matching translation, so several matching names in the language repeat it.
                query = query.Join(categoriasQuery,
                    entidade => entidade.IdCursoCategoria,
                    traducao => traducao.IdCursoCategoria,
                    (entidade, traducao) => entidade);

            }


            return query;
        }

        public override IOrderedQueryable<CursoExtracurricularCursoCategoria> Order(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            return query.OrderBy(x => x.Id);
        }

    }


}
