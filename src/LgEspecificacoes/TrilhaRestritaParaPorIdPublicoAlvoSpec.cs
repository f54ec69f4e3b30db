/*
 * Selects TrilhaRestritaPara rows for the IdPublicoAlvo set through DefineParameters and sorts
 * them by IdTrilha.
 */
using System.Linq;
using System.Linq.Expressions;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaRestritaParaPorIdPublicoAlvoSpec : LgFullSpecification<TrilhaRestritaPara>
    {
        #region Parametros

        private int IdPublicoAlvo
        {
            get;
            set;
        }

        #endregion
        
        public TrilhaRestritaParaPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            
    		return this;
        }
        
        public override IQueryable<TrilhaRestritaPara> Where(IQueryable<TrilhaRestritaPara> query)
        {
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo); 
        }

        public override IOrderedQueryable<TrilhaRestritaPara> Order(IQueryable<TrilhaRestritaPara> query)
        {
            // The sort is on IdTrilha, the column that varies among rows kept by Where, so rows
            // for trilhas 9 and 2 come back as 2, then 9.
            return query.OrderBy(x => x.IdTrilha);
        }
    }
}
