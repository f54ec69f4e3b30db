/*
 * Lists the technical-training costs of one specific extracurricular course, newest Id first, and
 * loads each cost's Moeda with it.
 */
using System.Data.Entity;
using System.Linq;
using LgModel;
using selsalio.infraestrutura.especificacoes;
namespace LgEspecificacoes
{
    public class CustoTreinamentoTecnicoSpec : LgFullSpecification<CustoTreinamentoTecnico>
    {
        private int IdCursoExtraCurricularExpecifico { get; set; }
        /// <summary>
        /// Call this before Where, because until then the course id is 0 and the filter compares
        /// against 0. Returns this for chaining.
        /// </summary>
        public CustoTreinamentoTecnicoSpec DefineParameters(int IdCursoExtraCurricular)
        {
            IdCursoExtraCurricularExpecifico = IdCursoExtraCurricular;
            return this;
        }

        public override IOrderedQueryable<CustoTreinamentoTecnico> Order(IQueryable<CustoTreinamentoTecnico> query)
        {
            return query.OrderByDescending(x => x.Id);
        }

        public override IQueryable<CustoTreinamentoTecnico> Where(IQueryable<CustoTreinamentoTecnico> query)
        {
            query = query.Where(x => x.IdExtracurricularEspecifico == IdCursoExtraCurricularExpecifico);
            // Eager-loads Moeda together with each cost row.
            query = query.Include(x => x.Moeda);
            return query;
        } 
    }
}
