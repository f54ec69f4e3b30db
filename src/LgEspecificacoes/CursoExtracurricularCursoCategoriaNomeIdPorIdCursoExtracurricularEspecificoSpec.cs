/*
 * Lists the translated names of the single categories linked to one specific extracurricular
 * course, as Id/Nome pairs in one language ordered by id. Where narrows the links to that course,
 * joins translations on IdCategoriaUnica and keeps only the chosen language. DefineParameters must
 * run first.
 */
using LgEspecificacoes;
 

using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using LgVModel;



namespace LgEspecificacoes
{
    public class CursoExtracurricularCursoCategoriaNomeIdPorIdCursoExtracurricularEspecificoSpec : LgFullSelectSpecification<CursoExtracurricularCursoCategoria, NomeId>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }

        private Idioma Idioma { get; set; }

        public CursoExtracurricularCursoCategoriaNomeIdPorIdCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico, Idioma idioma = null)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            // Falls back to the inherited IdiomaCorrente when no language is passed.
            Idioma = idioma ?? IdiomaCorrente;
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            query = query.Where(entidade => IdCursoExtracurricularEspecifico == entidade.IdCursoExtracurricularEspecifico);


            var traducoesQuery = Get<CategoriaUnicaTraducao>();

            // Casting to int? matches the nullable translation key, so links without a single
            // category drop out of the join; a category linked several times yields one row per
            // link.
            traducoesQuery = traducoesQuery.Join(query,
                traducao => traducao.IdCategoriaUnica,
                categoria => (int?)categoria.IdCategoriaUnica,
                (traducao, categoria) => traducao)
                .Where(traducao => traducao.IdIdioma == Idioma.Id);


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
