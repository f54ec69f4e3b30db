 
/*
 * Selects the course-category links of one specific extracurricular course, returned as entities
 * ordered by their own Id. DefineParameters stores the course id that Where compares against, so
 * it must be called before the query is built.
 */
using System.Linq;
using LgEspecificacoes;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;

namespace LgEspecificacoes
{
    public class CursoExtracurricularCursoCategoriaPorIdCursoExtracurricularEspecificoSpec : LgFullSpecification<CursoExtracurricularCursoCategoria>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }
        public CursoExtracurricularCursoCategoriaPorIdCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            return this;
        }

        public override IQueryable<CursoExtracurricularCursoCategoria> Where(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            // An id with no links, such as 0 when none was set, yields an empty result.
            query = query.Where(entidade => IdCursoExtracurricularEspecifico == entidade.IdCursoExtracurricularEspecifico);

            return query;
        }

        public override IOrderedQueryable<CursoExtracurricularCursoCategoria> Order(IQueryable<CursoExtracurricularCursoCategoria> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
