/*
 * Builds an optional-filter query over portfolio entries. Each of course, institution,
 * completion-date range and status narrows the result only when it was given. Removed entries are
 * always excluded, and results are sorted by Id. DefineParameters must run before Where, because
 * it turns missing arguments into values that Where reads as "not given" and it sets Status.
 */
using System;
using System.Linq;
using LgEnumeradores;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class PortifolioCursoExtracurricularPorTermoSpec : LgFullSpecification<PortifolioCursoExtracurricular>
    {
        private DateTime DataIntervaloInicial { get; set; }
        private DateTime DataIntervaloFinal { get; set; }
        private int IdCursoExtracurricular { get; set; }
        private int IdInstituicaoExtracurricular { get; set; }
        private string Status { get; set; }


        /// <summary>
        /// Omitted arguments become values that mean "no filter": 0 for the ids, DateTime.MinValue
        /// and MaxValue for the range, and Nenhum for status.
        /// </summary>
        public PortifolioCursoExtracurricularPorTermoSpec DefineParameters(int? idCursoExtracurricular = null, int? idInstituicaoExtracurricular = null, EnumCursoExtracurricularStatus status = EnumCursoExtracurricularStatus.Nenhum, DateTime? dataIntervaloInicial = null, DateTime? dataIntervaloFinal = null)
        {
            IdCursoExtracurricular = idCursoExtracurricular ?? 0;
            IdInstituicaoExtracurricular = idInstituicaoExtracurricular ?? 0;
            DataIntervaloInicial = dataIntervaloInicial ?? DateTime.MinValue;
            DataIntervaloFinal = dataIntervaloFinal ?? DateTime.MaxValue;
            // Status is kept as the enum member's name, because Where compares it with the
            // entity's string Status column.
            Status = status.ToString();
            return this;
        }

        public override IQueryable<PortifolioCursoExtracurricular> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            // Each filter is added only when its parameter differs from the value set in
            // DefineParameters. With only idInstituicaoExtracurricular given, the query filters by
            // institution and by Removido alone.
            if (IdCursoExtracurricular > 0)
            {
                query = query.Where(portifolio => portifolio.IdCursoExtracurricular == IdCursoExtracurricular);
            }
            if (IdInstituicaoExtracurricular > 0)
            {
                query = query.Where(portifolio => portifolio.IdInstituicaoExtracurricular == IdInstituicaoExtracurricular);
            }

            // Both date bounds are inclusive, and either can be given alone. With only
            // dataIntervaloFinal given, the query keeps entries whose DataConclusao is on or
            // before it, with no lower bound.
            if (DataIntervaloInicial > DateTime.MinValue)
            {
                query = query.Where(portifolio => portifolio.DataConclusao >= DataIntervaloInicial);
            }
            if (DataIntervaloFinal < DateTime.MaxValue)
            {
                query = query.Where(portifolio => portifolio.DataConclusao <= DataIntervaloFinal);
            }
            // Status is null until DefineParameters has run, so calling Where first fails here.
            if (Status.Equals(EnumCursoExtracurricularStatus.Nenhum.ToString()) == false)
            {
                query = query.Where(portifolio => portifolio.Status.Equals(Status));
            }

            query = query.Where(portifolio => portifolio.Removido == false);

            return query;
        }

        public override IOrderedQueryable<PortifolioCursoExtracurricular> Order(IQueryable<PortifolioCursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
