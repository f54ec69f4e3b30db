/*
 * Finds users that match a set of sign-in values. DefinaParametros stores the request model, and
 * Where keeps users whose email or login equals its Usuario value, ignoring case, and whose Senha
 * equals its Senha with no case option given. Order sorts the matches by name.
 */
using selsalio.infraestrutura.especificacoes;
using System.Linq;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class SpecAutenticacaoSpec : LgFullSpecification<Usuario>
    {
        AutenticacaoUsuarioVModel parametros;

        /// <summary>
        /// This must be called before Where, because Where reads parametros directly.
        /// </summary>
        public SpecAutenticacaoSpec DefinaParametros(AutenticacaoUsuarioVModel parametros)
        {
            this.parametros = parametros;

            return this;
        }

        public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
        {
            query = query.Where(usuario =>
               (usuario.Email.Equals(parametros.Usuario, System.StringComparison.InvariantCultureIgnoreCase) || usuario.Login.Equals(parametros.Usuario, System.StringComparison.InvariantCultureIgnoreCase))
               && usuario.Senha.Equals(parametros.Senha)
            );

            return query;
        }

        public override System.Linq.IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
