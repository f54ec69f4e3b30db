/*
 * Selects TrilhaEmpresaIndicadoPara rows for the IdTrilhaEmpresa set by DefineParameters, which
 * returns this so setup and Where can be chained.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaEmpresaIndicadoParaPorIdTrilhaEmpresaSpec : LgFullSpecification<TrilhaEmpresaIndicadoPara>
    {
        #region Parametros

        private int IdTrilhaEmpresa
        {
            get;
            set;
        }

        #endregion
        
        public TrilhaEmpresaIndicadoParaPorIdTrilhaEmpresaSpec DefineParameters(int idTrilhaEmpresa)
        {
            IdTrilhaEmpresa = idTrilhaEmpresa;
            
    		return this;
        }
        
        public override IQueryable<TrilhaEmpresaIndicadoPara> Where(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            // With DefineParameters(3), only rows whose IdTrilhaEmpresa is 3 pass; if the method
            // was not called, the property keeps its default of 0.
            return query.Where(x => x.IdTrilhaEmpresa == IdTrilhaEmpresa); 
        }

        public override IOrderedQueryable<TrilhaEmpresaIndicadoPara> Order(IQueryable<TrilhaEmpresaIndicadoPara> query)
        {
            return query.OrderBy(x => x.IdTrilhaEmpresa);
        }
    }
}
