/*
 * Selects the extracurricular courses linked to one specific course variant, ordered by name.
 * DefineParameters stores the variant id. Where narrows the variant table to that id and
 * inner-joins it back to the courses through IdCursoExtracurricular, returning the course entities
 * themselves.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class CursoExtracurricularPorCursoExtracurricularEspecificoSpec : selsalio.infraestrutura.especificacoes.LgFullSpecification<CursoExtracurricular>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }

        public CursoExtracurricularPorCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            return this;
        }

        /// <summary>
        /// Define a busca de cursos extracurriculares através do curso extracurricular específico informado
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Consulta com a busca aplicada</returns>
        public override IQueryable<CursoExtracurricular> Where(IQueryable<CursoExtracurricular> query)
        {
            var queryEspecifico = Get<CursoExtracurricularEspecifico>();
            // Restricting the variant query before the join keeps only rows with this id, so an
            // unknown id gives an empty result.
            queryEspecifico = queryEspecifico.Where(especifico => especifico.Id == this.IdCursoExtracurricularEspecifico);

            // This is an inner join on course Id against the variant's IdCursoExtracurricular. The
            // result selector drops the variant and keeps only the course.
            query = query.Join(queryEspecifico, curso => curso.Id, especifico => especifico.IdCursoExtracurricular, (curso, especifico) => curso);

            return query;
        }
        public override IOrderedQueryable<CursoExtracurricular> Order(IQueryable<CursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
