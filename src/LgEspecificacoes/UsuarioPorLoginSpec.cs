/*
 * Finds users by login, ignoring case, limited to those whose Status is Ativo or TrocaDeSenha.
 */
using System.Linq;
using System.Linq.Expressions;
using LgEnumeradores;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioPorLoginSpec : LgFullSpecification<Usuario>
    {
        private string Login { get; set; }

        public UsuarioPorLoginSpec DefineParameters(string login)
        {
            this.Login = login?.ToLower();

            return this;

        }

        public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
        {

            // Status is compared as a string, so the enum values are matched by name via
            // ToString(). Users with any other status are excluded even when the login matches.
            return query.Where(x => (x.Status == EnumTipoStatus.Ativo.ToString() || x.Status == EnumTipoStatus.TrocaDeSenha.ToString()) &&
                                     x.Login.ToLower().Equals(Login));
        }

        public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
