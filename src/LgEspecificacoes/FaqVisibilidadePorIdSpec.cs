/*
 * Projects one Faq, chosen by the id given to DefineParameters, to the text form of its
 * Visibilidade, and orders the resulting strings alphabetically; an unmatched id yields an empty
 * query.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class FaqVisibilidadePorIdSpec : LgFullSelectSpecification<Faq, string>
    {
        private int IdFaq { get; set; }
        public FaqVisibilidadePorIdSpec DefineParameters(int idDaFaq)
        {
            IdFaq = idDaFaq;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<Faq> query)
        {
            return query.Where(faq => faq.Id == IdFaq).Select( faq => faq.Visibilidade.ToString());
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
