/*
 * Filters PublicoAlvoTraducao rows down to the translations of one PublicoAlvo in one Idioma and
 * sorts them by Id. DefineParameters stores both keys and returns the same instance so it can be
 * chained before Where.
 */
using System.Data;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class PublicoAlvoTraducaoPorIdPublicoAlvoSpec : LgFullSpecification<PublicoAlvoTraducao>
    {
        #region Parametros

        private int IdPublicoAlvo
        {
            get;
            set;
        }

        private int IdIdioma
        {
            get;
            set;
        }

        #endregion
        
        public PublicoAlvoTraducaoPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo, int idIdioma)
        {
            IdPublicoAlvo = idPublicoAlvo;
            IdIdioma = idIdioma;
            
    		return this;
        }
        
        public override IQueryable<PublicoAlvoTraducao> Where(IQueryable<PublicoAlvoTraducao> query)
        {
            // Both filters must hold: with DefineParameters(4, 2), a row with IdPublicoAlvo 4 and
            // IdIdioma 1 is dropped.
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo)
                .Where(x => x.IdIdioma == IdIdioma)
                .Select(x => x); 
        }

        public override IOrderedQueryable<PublicoAlvoTraducao> Order(IQueryable<PublicoAlvoTraducao> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
