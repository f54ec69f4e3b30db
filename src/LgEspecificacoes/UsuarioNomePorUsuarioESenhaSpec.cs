using System;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class UsuarioNomePorUsuarioESenhaSpec : LgFullSpecification<Usuario>
    {
        private string Usuario { get; set; }
        private string Senha { get; set; }

        public UsuarioNomePorUsuarioESenhaSpec DefineParameters(string usuario, string senha)
        {
            Usuario = usuario;
            Senha = senha;
            return this;
        }

        public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
        {
            return query.Where(x => (x.Login.Equals(Usuario, StringComparison.InvariantCultureIgnoreCase) ||
                x.Email.Equals(Usuario, StringComparison.InvariantCultureIgnoreCase)) && x.Senha == Senha);
        }

        public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
