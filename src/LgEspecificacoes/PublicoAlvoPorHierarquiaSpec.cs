/*
 * Returns whole non-deleted PublicoAlvo entities whose hierarchy contains the given text, sorted
 * by client identifier.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoPorHierarquiaSpec : LgSpecification<PublicoAlvo>
    {
        string Hierarquia { get; set; }
        public PublicoAlvoPorHierarquiaSpec DefineParameters(string hierarquia)
        {
            Hierarquia = hierarquia;
            return this;
        }
        public override IQueryable<PublicoAlvo> Where(IQueryable<PublicoAlvo> query)
        {
            // This is a substring test: "1.2" also matches "11.2". The final Select(x => x) leaves
            // each entity unchanged.
            return query.Where(x => x.Hierarquia.Contains(Hierarquia))
                        .Where(x => !x.Excluido)
                        .Select(x => x);
        }
        public override IOrderedQueryable<PublicoAlvo> Order(IQueryable<PublicoAlvo> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
