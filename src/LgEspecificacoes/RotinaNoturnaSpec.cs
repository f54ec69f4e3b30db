/*
 * Searches RotinaNoturna records by a substring of NomeRotina and lists them with the most recent
 * DataExecucao first.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class RotinaNoturnaSpec : LgSpecification<RotinaNoturna>
    {
        string Termo;
        public RotinaNoturnaSpec DefinaPatametros(string _termo = "")
        {
            Termo = _termo;
            return this;
        }
        public override IQueryable<RotinaNoturna> Where(IQueryable<RotinaNoturna> query)
        {
            // A null or empty term, which is the default, skips the filter so every record is
            // returned; any other term keeps names that contain it.
            if (!string.IsNullOrEmpty(Termo))
            {
                query = query.Where(rotina => rotina.NomeRotina.Contains(Termo));
            }
            return query;

        }
        public override IOrderedQueryable<RotinaNoturna> Order(IQueryable<RotinaNoturna> query)
        {
            return query.OrderByDescending(rotina => rotina.DataExecucao);
        }
    }
}
