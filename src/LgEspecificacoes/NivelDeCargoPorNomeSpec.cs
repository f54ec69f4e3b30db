/*
 * Lists position-level translations with a non-null name, optionally narrowed by a
 * case-insensitive name fragment, ordered by name. No language filter is applied, so rows from
 * every language can appear.
 */
using System.Linq;
using LgEspecificacoes;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;


namespace LgEspecificacoes
{
    public class NivelDeCargoPorNomeSpec : LgFullSpecification<T_NivelDeCargoTraducao>
    {
        private string Termo { get; set; }

        public NivelDeCargoPorNomeSpec DefineParameters(string termo = "")
        {
            Termo = termo?.ToLower();
            return this;
        }
 
        public override IQueryable<T_NivelDeCargoTraducao> Where(IQueryable<T_NivelDeCargoTraducao> query)
        {
            // Rows without a name never appear, even when no term is given.
            query = query.Where(curso => curso.Nome != null);

            if (!string.IsNullOrWhiteSpace(Termo))
                query = query.Where(curso => curso.Nome.ToLower().Contains(Termo));

            return query;
        }

        public override IOrderedQueryable<T_NivelDeCargoTraducao> Order(IQueryable<T_NivelDeCargoTraducao> query)
        {
            return query.OrderBy(x => x.Nome);
        }
     }
}
