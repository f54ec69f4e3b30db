/*
 * Looks up a Trilha by the id given to DefineParameters and yields only its Visibilidade string,
 * sorted by that text.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class TrilhaVisibilidadePorIdSpec : LgFullSelectSpecification<Trilha, string>
    {
        #region Parametros

        private int IdTrilha
        {
            get;
            set;
        }

        #endregion

        public TrilhaVisibilidadePorIdSpec DefineParameters(int idDaTrilha)
        {
            IdTrilha = idDaTrilha;

            return this;
        }

        public override IQueryable<string> Where(IQueryable<Trilha> query)
        {
            // After DefineParameters(12), the Trilha with Id 12 contributes its Visibilidade; an
            // id with no match yields an empty result, not an error.
            return query.Where(trilha => trilha.Id == IdTrilha)
                .Select(trilha => trilha.Visibilidade);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
