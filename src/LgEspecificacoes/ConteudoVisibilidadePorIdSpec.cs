/*
 * Builds a query that returns the Visibilidade of the ConteudoBase whose Id equals the value set
 * in DefineParameters, sorted by that value; until DefineParameters runs, IdConteudo is 0.
 */
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class ConteudoVisibilidadePorIdSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<ConteudoBase, string>
    {
        private int IdConteudo { get; set; }

        public ConteudoVisibilidadePorIdSpec DefineParameters(int idDoConteudo)
        {
            this.IdConteudo = idDoConteudo;
            return this;
        }

        /// <summary>
        /// The filter comes before the projection, so Order sorts the visibility strings
        /// themselves.
        /// </summary>
        public override IQueryable<string> Where(IQueryable<ConteudoBase> query)
        {
            return query
                .Where(conteudo => conteudo.Id == IdConteudo)
                .Select(conteudo => conteudo.Visibilidade);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
