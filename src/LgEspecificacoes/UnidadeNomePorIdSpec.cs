/*
 * Returns the names of the unit with the given id in the current language, sorted alphabetically.
 * DefineParameters sets the id and must run before Where, because the unset property is 0.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class UnidadeNomePorIdSpec : LgFullSelectSpecification<T_UnidadeTraducao, string>
    {
        private int Id { get; set; }
        public UnidadeNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            return this;
        }
        public override IQueryable<string> Where(IQueryable<T_UnidadeTraducao> query)
        {
            return query.Where(x => x.IdEmpresaUnidade == Id && x.IdIdioma == IdiomaCorrenteId).Select(x => x.Nome);
        }
        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
