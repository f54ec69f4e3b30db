/*
 * Returns the extracurricular institution that has a portfolio entry for a given specific course,
 * as a NomeId ordered by id. DefineParameters stores the specific course id. Where picks the
 * portfolio rows for that id, keeps only the first, and joins it to institutions.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class InstituicaoExtracurricularNomeIdPorIdCursoExtracurricularEspecificoSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<InstituicaoExtracurricular, NomeId>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }

        public InstituicaoExtracurricularNomeIdPorIdCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            return this;
        }

        /// <summary>
        /// Define a busca através do identificador do curso extracurricular específico do portifolio da instituição extracurricular
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Consulta com a busca aplicada</returns>
        public override IQueryable<NomeId> Where(IQueryable<InstituicaoExtracurricular> query)
        {
            var queryPortifolios = Get<PortifolioCursoExtracurricular>();
            // Take(1) keeps a single portfolio row with no explicit order. When several
            // institutions offer the course, only one is returned, and which one is not fixed by
            // this code.
            queryPortifolios = queryPortifolios.Where(portifolio => portifolio.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico).Take(1);

            // This is an inner join on institution id, so no matching portfolio row means an empty
            // result.
            query = query.Join(queryPortifolios, instituicao => instituicao.Id, portifolio => portifolio.IdInstituicaoExtracurricular, (instituicao, portifolio) => instituicao);
            var result = query.Select(entidade => new NomeId
            {
                Id = entidade.Id,
                Nome = entidade.Nome
            });

            return result;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
