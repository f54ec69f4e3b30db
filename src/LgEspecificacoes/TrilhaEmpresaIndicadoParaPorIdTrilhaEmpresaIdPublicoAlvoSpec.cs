/*
 * Selects TrilhaEmpresaIndicadoPara rows matching one pair of IdTrilhaEmpresa and IdPublicoAlvo,
 * both stored by DefineParameters, and sorts them by IdTrilhaEmpresa.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaEmpresaIndicadoParaPorIdTrilhaEmpresaIdPublicoAlvoSpec : LgFullSpecification<TrilhaEmpresaIndicadoPara>
    {
        #region Parametros

        private int IdTrilhaEmpresa
        {
            get;
            set;
        }

        private int IdPublicoAlvo
        {
            get;
            set;
        }

        #endregion
        
        /// <summary>
        /// The order is idTrilhaEmpresa first and idPublicoAlvo second; passing them swapped
        /// compares each value against the other column.
        /// </summary>
        public TrilhaEmpresaIndicadoParaPorIdTrilhaEmpresaIdPublicoAlvoSpec DefineParameters(int idTrilhaEmpresa, int idPublicoAlvo)
        {
            IdTrilhaEmpresa = idTrilhaEmpresa;
            IdPublicoAlvo = idPublicoAlvo;
            
    		return this;
        }
        
        public override IQueryable<TrilhaEmpresaIndicadoPara> Where(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            // Both conditions must hold: DefineParameters(3, 7) keeps a row with IdTrilhaEmpresa 3
            // and IdPublicoAlvo 7 but not one with 3 and 8.
            return query.Where(x => x.IdTrilhaEmpresa == IdTrilhaEmpresa && x.IdPublicoAlvo == IdPublicoAlvo); 
        }

        public override IOrderedQueryable<TrilhaEmpresaIndicadoPara> Order(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            return query.OrderBy(x => x.IdTrilhaEmpresa);
        }
    }
}
