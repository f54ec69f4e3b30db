/*
 * Finds users whose name contains a term, ignoring case, and returns them as id/name pairs ordered
 * by name.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioNomeIdPorTermoSpec : LgFullSelectSpecification<Usuario, NomeId>
    {
        private string Termo { get; set; }

        public UsuarioNomeIdPorTermoSpec DefineParameters(string termo)
        {
            Termo = termo?.ToLower();
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<Usuario> query)
        {
            // Both sides are lowercased, the term once in DefineParameters and each Nome here, so
            // the match does not depend on letter case.
            query = query.Where(x => x.Nome.ToLower().Contains(Termo));
            var usuarios = query.Select(usuario => new NomeId() { Id = usuario.IdPessoa, Nome = usuario.Nome });
            return usuarios;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
