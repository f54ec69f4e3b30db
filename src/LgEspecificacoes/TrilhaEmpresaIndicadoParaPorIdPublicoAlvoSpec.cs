/*
 * Selects TrilhaEmpresaIndicadoPara rows linked to the IdPublicoAlvo given to DefineParameters,
 * which must be called before Where; if it is not called, the key is 0.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaEmpresaIndicadoParaPorIdPublicoAlvoSpec : LgFullSpecification<TrilhaEmpresaIndicadoPara>
    {
        #region Parametros

        private int IdPublicoAlvo
        {
            get;
            set;
        }

        #endregion
        
        public TrilhaEmpresaIndicadoParaPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            
    		return this;
        }
        
        public override IQueryable<TrilhaEmpresaIndicadoPara> Where(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo); 
        }

        public override IOrderedQueryable<TrilhaEmpresaIndicadoPara> Order(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            // Every row kept by Where shares the same IdPublicoAlvo, so this key does not fix the
            // order among them.
            return query.OrderBy(x => x.IdPublicoAlvo);
        }
    }
}
