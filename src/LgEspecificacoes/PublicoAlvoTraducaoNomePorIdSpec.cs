/*
 * Narrows PublicoAlvoTraducao rows to the one whose Id was set through DefineParameters and
 * projects each to its Nome string, which Order then sorts by the text itself.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class PublicoAlvoTraducaoNomePorIdSpec : LgFullSelectSpecification<PublicoAlvoTraducao, string>
    {
        #region Parametros

        private int Id
        {
            get;
            set;
        }

        #endregion
        
        public PublicoAlvoTraducaoNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            
    		return this;
        }
        
        public override IQueryable<string> Where(IQueryable<PublicoAlvoTraducao> query)
        {
            // After DefineParameters(5), rows with Id 5 pass and yield their Nome; without that
            // call Id remains 0.
            return query.Where(x => x.Id == Id).Select(x => x.Nome); 
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
