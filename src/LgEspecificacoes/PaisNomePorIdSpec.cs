/*
 * Returns the country name translated into IdiomaCorrenteId for the id set through
 * DefineParameters, read directly from PaisTraducao.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PaisNomePorIdSpec : LgFullSelectSpecification<PaisTraducao, string>
    {
        private int Id { get; set; }

        public PaisNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<PaisTraducao> query)
        {
            // Both conditions are required, so a country with translations only in other languages
            // yields an empty result.
            return query.Where(x => x.IdPais == Id && x.IdIdioma == IdiomaCorrenteId).Select(x => x.Nome);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
