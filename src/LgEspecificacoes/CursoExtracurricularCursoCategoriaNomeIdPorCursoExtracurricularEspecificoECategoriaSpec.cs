/*
 * Returns Id/Nome pairs of single-category translations for one specific extracurricular course,
 * limited to the given category ids and one language, ordered by id. Where links the
 * course-category rows to the translations by IdCategoriaUnica. DefineParameters must be called
 * first because Where reads its stored values.
 */
using System.Collections.Generic;
 
using System.Linq;
using LgEspecificacoes;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using LgVModel;


namespace LgEspecificacoes
{
    public class CursoExtracurricularCursoCategoriaNomeIdPorCursoExtracurricularEspecificoECategoriaSpec : LgFullSelectSpecification<CursoExtracurricularCursoCategoria, NomeId>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }
        private IEnumerable<int> Categorias { get; set; }

        private Idioma Idioma { get; set; }

        public CursoExtracurricularCursoCategoriaNomeIdPorCursoExtracurricularEspecificoECategoriaSpec DefineParameters(int idCursoExtracurricularEspecifico, IEnumerable<int> categorias = null, Idioma idioma = null)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            // A null list becomes empty, and an empty list makes the Any test in Where false for
            // every row, so the result is empty rather than unfiltered.
            Categorias= categorias ?? new List<int>();
            // Without an explicit language the inherited IdiomaCorrente is used.
            Idioma = idioma ?? IdiomaCorrente;
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            query = query.Where(entidade => IdCursoExtracurricularEspecifico == entidade.IdCursoExtracurricularEspecifico &&
                Categorias.Any(id => id == entidade.IdCategoriaUnica));


            var traducoesQuery = Get<CategoriaUnicaTraducao>();

            // The cast to int? lets the key match the nullable IdCategoriaUnica of the link; links
            // with a null single category never join.
            traducoesQuery = traducoesQuery.Join(query, 
                traducao => traducao.IdCategoriaUnica, 
                categoria => (int?)categoria.IdCategoriaUnica, 
                (traducao, categoria) => traducao)
                .Where(traducao => traducao.IdIdioma == Idioma.Id);


            // The join returns one translation per matching link, so a category linked more than
            // once to the course appears more than once here.
            var resultado = traducoesQuery.Select(traducao => new NomeId()
            {
                Id = traducao.IdCategoriaUnica,
                Nome = traducao.Nome
            });

            return resultado;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
