/*
 * Lists the instructors attached to one specific extracurricular course offering as NomeId pairs
 * sorted by name, after DefineParameters sets the offering id.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class InstrutorExtracurricularNomeIdPorCursoExtracurricularEspecificoSpec : LgFullSelectSpecification<CursoExtracurricularInstrutor, NomeId>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }

        public InstrutorExtracurricularNomeIdPorCursoExtracurricularEspecificoSpec DefineParameters(int idCursoExtracurricularEspecifico)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoExtracurricularInstrutor> query)
        {
            query = query.Where(instrutor => instrutor.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico);
            var queryComNomesId = query
                .Select(instrutor => new NomeId { Id = (instrutor.IdInstrutor ?? instrutor.IdUsuario ?? instrutor.Id), Nome = instrutor.NomeInstrutor });
                
            return queryComNomesId;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
