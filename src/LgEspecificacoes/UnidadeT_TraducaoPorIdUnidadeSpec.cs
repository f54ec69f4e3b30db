/*
 * Fetches the translation rows of one unit, either for one language or, when no language is given,
 * for every language.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UnidadeT_TraducaoPorIdUnidadeSpec : LgFullSpecification<T_UnidadeTraducao>
    {        
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        public bool IdIdiomaIgualNull { get; set; }
        public UnidadeT_TraducaoPorIdUnidadeSpec DefineParameters(int id, int? idIdioma = null)
        {            
            Id = id;
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            // Records whether the caller left idIdioma out. When this is true, Where ignores
            // IdIdioma, so the IdiomaCorrenteId fallback above has no effect on the filter.
            IdIdiomaIgualNull = !idIdioma.HasValue;
            return this;
        }

        public override IQueryable<T_UnidadeTraducao> Where(IQueryable<T_UnidadeTraducao> query)
        {
            // For example, DefineParameters(5) returns all translations of unit 5, while
            // DefineParameters(5, 2) returns only its rows for language 2.
            if (IdIdiomaIgualNull)
            {
                return query.Where(x => x.IdEmpresaUnidade == Id);
            }
            else
                return query.Where(x => x.IdEmpresaUnidade == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<T_UnidadeTraducao> Order(IQueryable<T_UnidadeTraducao> query)
        {
            return query.OrderBy(x => x.IdEmpresaUnidade);
        }
    }
}
