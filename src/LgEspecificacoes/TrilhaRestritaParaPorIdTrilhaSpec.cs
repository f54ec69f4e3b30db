/*
 * Selects TrilhaRestritaPara rows whose IdTrilha equals the value stored by DefineParameters,
 * which must run first; otherwise IdTrilha is 0.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaRestritaParaPorIdTrilhaSpec : LgFullSpecification<TrilhaRestritaPara>
    {
        #region Parametros

        private int IdTrilha
        {
            get;
            set;
        }

        #endregion
        
        public TrilhaRestritaParaPorIdTrilhaSpec DefineParameters(int idTrilha)
        {
            IdTrilha = idTrilha;
            
    		return this;
        }
        
        public override IQueryable<TrilhaRestritaPara> Where(IQueryable<TrilhaRestritaPara> query)
        {
            return query.Where(x => x.IdTrilha == IdTrilha); 
        }

        public override IOrderedQueryable<TrilhaRestritaPara> Order(IQueryable<TrilhaRestritaPara> query)
        {
            // Every row passing Where shares this IdTrilha, so the key does not order those rows
            // among themselves.
            return query.OrderBy(x => x.IdTrilha);
        }
    }
}
