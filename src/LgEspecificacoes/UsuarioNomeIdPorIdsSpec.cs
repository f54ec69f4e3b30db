/*
 * Looks up users by person id and returns each one's id and name as a NomeId, sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioNomeIdPorIdsSpec: LgFullSelectSpecification<Usuario, NomeId>
    {
        private IEnumerable<int> Ids { get; set; }

        /// <summary>
        /// Accepts a List but stores it as an IEnumerable. The list is referenced, not copied, so
        /// changes to it before the query runs affect the filter.
        /// </summary>
        public UsuarioNomeIdPorIdsSpec DefineParameters(List<int> ids)
        {
            Ids = ids;
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<Usuario> query)
        {
            query = query.Where(usuario => Ids.Contains(usuario.IdPessoa));
            var usuarios = query.Select(usuario => new NomeId() { Id = usuario.IdPessoa, Nome = usuario.Nome });
            return usuarios;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
