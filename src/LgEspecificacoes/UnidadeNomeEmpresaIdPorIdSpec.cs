using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UnidadeNomeEmpresaIdPorIdSpec : LgFullSelectSpecification<Unidade, VMUnidade>
    {

        private int IdUnidade { get; set; }
        private int IdIdioma { get; set; }

        /// <summary>
        /// Unlike the other specs, a missing language falls back to the default language, not the
        /// current one.
        /// </summary>
        public UnidadeNomeEmpresaIdPorIdSpec DefinaParametros(int id, int? idIdioma = null)
        {
            IdUnidade = id;
            IdIdioma = (idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId);
            
            return this;
        }

        public override IOrderedQueryable<VMUnidade> Order(IQueryable<VMUnidade> query)
        {
            // Ordering by Id is stable, since each Id identifies one unit.
            return query.OrderBy(unidade => unidade.Id);
        }
       
    }
}
