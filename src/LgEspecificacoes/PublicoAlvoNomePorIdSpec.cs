/*
 * Returns the translated names of one visible, non-deleted PublicoAlvo, chosen by the id given to
 * DefineParameters, sorted alphabetically.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;

using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoNomePorIdSpec : LgFullSelectSpecification<PublicoAlvo, string>
    {
        int Id { get; set; }

        public PublicoAlvoNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<PublicoAlvo> query)
        {
            var queryTraducao = Get<PublicoAlvoTraducao>();

            // Inner join, so a target with no PublicoAlvoTraducao row yields no names, and one
            // with three translations yields three.
            var join = from publicoAlvo in query
                       join traducao in queryTraducao on
                         publicoAlvo.Id equals traducao.IdPublicoAlvo
                       select new { publicoAlvo, traducao };

            // Id is 0 until DefineParameters runs, and a target that is deleted or not visible
            // yields an empty result.
            var filter = join.Where(x => x.publicoAlvo.Id == Id).Where(x => !x.publicoAlvo.Excluido && x.publicoAlvo.Visivel);

            return filter.Select(x => x.traducao.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
