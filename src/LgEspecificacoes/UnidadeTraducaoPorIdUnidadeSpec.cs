/*
 * Returns UnidadeTraducao rows of one unit, restricted to a language only when DefineParameters
 * received one.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UnidadeTraducaoPorIdUnidadeSpec : LgFullSpecification<UnidadeTraducao>
    {        
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        /// <summary>
        /// Public, and set from !idIdioma.HasValue. Changing it after DefineParameters switches
        /// Where between the all-languages and single-language filters.
        /// </summary>
        public bool IdIdiomaIgualNull  { get; set; }
        public UnidadeTraducaoPorIdUnidadeSpec DefineParameters(int id, int? idIdioma = null)
        {            
            Id = id;
            // Still assigned when the flag is true, but Where then does not use it.
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            IdIdiomaIgualNull = !idIdioma.HasValue;
            return this;
        }

        public override IQueryable<UnidadeTraducao> Where(IQueryable<UnidadeTraducao> query)
        {
            if (IdIdiomaIgualNull)
            {
                return query.Where(x => x.IdEmpresaUnidade == Id);
            }
            else
                return query.Where(x => x.IdEmpresaUnidade == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<UnidadeTraducao> Order(IQueryable<UnidadeTraducao> query)
        {
            // All rows share IdEmpresaUnidade, so rows in different languages get no order among
            // themselves from this key.
            return query.OrderBy(x => x.IdEmpresaUnidade);
        }
    }
}
