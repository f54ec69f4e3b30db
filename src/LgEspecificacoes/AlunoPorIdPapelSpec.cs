/*
 * Filters Aluno records to those whose IdPapel equals the value set through DefineParameters, and
 * orders them by IdUsuario. DefineParameters returns the same instance, so it can be chained
 * before the query is built.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class AlunoPorIdPapelSpec : LgFullSpecification<Aluno>
    {
        private int IdPapel { get; set; }

        public AlunoPorIdPapelSpec DefineParameters(int idPapel)
        {
            this.IdPapel = idPapel;
            return this;
        }

        public override IQueryable<Aluno> Where(IQueryable<Aluno> query)
        {
            return query.Where(x => x.IdPapel == this.IdPapel);
        }

        public override IOrderedQueryable<Aluno> Order(IQueryable<Aluno> query)
        {
            return query.OrderBy(x => x.IdUsuario);
        }
    }
}
