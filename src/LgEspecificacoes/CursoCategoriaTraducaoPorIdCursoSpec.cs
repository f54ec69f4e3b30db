/*
 * Produces Id and Nome pairs for course category translations in one language, sorted by Nome.
 * DefineParameters sets the language, which defaults to Id 1, and optionally a course id and that
 * course's type. When the course id is positive and the type is CursoExtracurricular or Curso,
 * Where joins the translations to that type's category link rows, fetched through base.Get. It
 * then keeps only the categories linked to that course. With an id of 0 or any other type, Where
 * returns every category translation in the language.
 */
using LgEntidades;
using LgModel;
using LgVModel;
using System;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Retorna traducoes de CursoCategoria por IdCurso
    /// </summary>
    public class CursoCategoriaTraducaoPorIdCursoSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<CursoCategoriaTraducao, NomeId>
    {
        private int IdCurso { get; set; }
        private Type TypeOfCurso { get; set; }
        private Idioma Idioma { get; set; }

        public CursoCategoriaTraducaoPorIdCursoSpec DefineParameters(
            int? idCurso = null,
            Type typeofCurso = null,
            Idioma idioma = null
        )
        {
            // A null course id becomes 0, which Where reads as no course filter.
            IdCurso = idCurso ?? 0;
            Idioma = idioma ?? new Idioma() { Id = 1, Sigla = "pt-BR" };
            // The default typeof(Nullable) matches neither branch in Where, so without a type only
            // the language filter applies, even when IdCurso is positive.
            TypeOfCurso = typeofCurso ?? typeof(Nullable);
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoCategoriaTraducao> query)
        {
            // The language filter runs first and both joins build on it, so every branch returns
            // only translations whose IdIdioma is Idioma.Id.
            IQueryable<CursoCategoriaTraducao> queryCurso = query.Where(traducao => traducao.IdIdioma == Idioma.Id);

            // This is the result when no course filter applies: all category translations in the
            // chosen language.
            IQueryable<NomeId> categorias = queryCurso
                .Select(traducao => new NomeId()
                {
                    Id = traducao.IdCursoCategoria,
                    Nome = traducao.Nome
                });

            if (IdCurso > 0)
            {
                if (TypeOfCurso == typeof(CursoExtracurricular))
                {
                    // The link rows join on IdCursoCategoria, so a category appears once for each
                    // matching link row.
                    var cursoExtracurricularCursoCategorias = base.Get<CursoExtracurricularCursoCategoria>();

                    var resultados = queryCurso
                    .Join(cursoExtracurricularCursoCategorias,
                        traducao => traducao.IdCursoCategoria,
                        cursoCategoria => cursoCategoria.IdCursoCategoria,
                        (traducao, cursoCategoria) => new { traducao, cursoCategoria })
                    .Where(resultado => resultado.cursoCategoria.IdCursoExtracurricular == IdCurso);

                    categorias = resultados
                        .Select(resultado => new NomeId()
                        {
                            Id = resultado.traducao.IdCursoCategoria,
                            Nome = resultado.traducao.Nome
                        });
                }
                else if (TypeOfCurso == typeof(Curso))
                {
                    // This repeats the extracurricular join against CursoCursoCategoria and keeps
                    // links whose IdCurso equals the given id.
                    var cursoCursoCategorias = base.Get<CursoCursoCategoria>();

                    var resultados = queryCurso
                    .Join(cursoCursoCategorias,
                        traducao => traducao.IdCursoCategoria,
                        cursoCategoria => cursoCategoria.IdCursoCategoria,
                        (traducao, cursoCategoria) => new { traducao, cursoCategoria })
                    .Where(resultado => resultado.cursoCategoria.IdCurso == IdCurso);

                    categorias = resultados
                        .Select(resultado => new NomeId()
                        {
                            Id = resultado.traducao.IdCursoCategoria,
                            Nome = resultado.traducao.Nome
                        });
                }
            }

            // Only a composed query is returned here; it runs when the caller enumerates it after
            // Order.
            return categorias;

        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(traducao => traducao.Nome);
        }

    }
}
