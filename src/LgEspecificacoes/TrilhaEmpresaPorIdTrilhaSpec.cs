/*
 * Selects TrilhaEmpresa rows whose IdTrilha equals the value given to DefineParameters and orders
 * them by IdTrilha.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaEmpresaPorIdTrilhaSpec : LgFullSpecification<TrilhaEmpresa>
    {
        #region Parametros

        private int IdTrilha
        {
            get;
            set;
        }

        #endregion
        
        public TrilhaEmpresaPorIdTrilhaSpec DefineParameters(int idTrilha)
        {
            IdTrilha = idTrilha;
            
    		return this;
        }
        
        public override IQueryable<TrilhaEmpresa> Where(IQueryable<TrilhaEmpresa> query)
        {
            return query.Where(x => x.IdTrilha == IdTrilha); 
        }

        public override IOrderedQueryable<TrilhaEmpresa> Order(IQueryable<TrilhaEmpresa> query)
        {
            // All rows that pass Where have the same IdTrilha, so this sort does not decide their
            // order relative to each other.
            return query.OrderBy(x => x.IdTrilha);
        }
    }
}
