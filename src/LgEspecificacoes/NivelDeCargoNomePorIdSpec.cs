/*
 * Fetches the translated name from T_NivelDeCargoTraducao rows whose IdEmpresaCargoNivel matches
 * the stored id and whose language is the current one. DefineParameters sets that id and returns
 * the instance for chaining, and Order sorts the names.
 */
using selsalio.infraestrutura.especificacoes;
using System.Linq;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class NivelDeCargoNomePorIdSpec : LgFullSelectSpecification<T_NivelDeCargoTraducao, string>
    {
        private int Id { get; set; }

        public NivelDeCargoNomePorIdSpec DefineParameters(int id)
        {
            this.Id = id;
            return this;
        }
        public override IQueryable<string> Where(IQueryable<T_NivelDeCargoTraducao> query)
        {
            return query
                .Where(x => x.IdEmpresaCargoNivel == Id && x.IdIdioma == IdiomaCorrenteId)
                .Select(x => x.Nome);
        }

        public override System.Linq.IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
