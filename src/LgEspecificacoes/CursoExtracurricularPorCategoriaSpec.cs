/*
 * Maps a set of single-category ids to the ids of specific extracurricular courses linked to any
 * of them, sorted ascending.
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
    public class CursoExtracurricularPorCategoriaSpec : LgFullSelectSpecification<CursoExtracurricularCursoCategoria, int>
    {
        private IEnumerable<int> Categorias { get; set; }

        public CursoExtracurricularPorCategoriaSpec DefineParameters(IEnumerable<int> categorias)
        {
            // A null set becomes empty, which matches no link and so gives an empty list, not
            // every course.
            Categorias = categorias ?? new List<int>();
            return this;
        }

        public override IQueryable<int> Where(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            query = query.Where(entidade => Categorias.Any(id => id == entidade.IdCategoriaUnica));

            // No Distinct is applied, so a course linked to two requested categories appears
            // twice.
            var resultado = query.Select(entidade => entidade.IdCursoExtracurricularEspecifico);

            return resultado;
        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
