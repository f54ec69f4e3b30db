/*
 * Given a set of person ids, returns those that exist as Usuario.IdPessoa values, sorted
 * ascending.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioExistenteIdPorIdsSpec : LgFullSelectSpecification<Usuario, int>
    {
        private IEnumerable<int> IdsPessoa { get; set; }

        public UsuarioExistenteIdPorIdsSpec DefineParameters(IEnumerable<int> idsUsuario)
        {
            IdsPessoa = idsUsuario;
            return this;
        }

        public override IQueryable<int> Where(IQueryable<Usuario> query)
        {
            // For example, ids {1, 2, 3} with users for persons 1 and 3 gives 1, 3, and an empty
            // list gives nothing. A person with two user rows appears twice.
            var ids = query.Where(x => IdsPessoa.Contains(x.IdPessoa))
                           .Select(x => x.IdPessoa);
            return ids;
        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
