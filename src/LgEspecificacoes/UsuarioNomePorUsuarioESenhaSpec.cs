/*
 * Finds users whose login or email equals the given name, ignoring case, and whose stored Senha
 * equals the given value exactly, sorted by Nome. DefineParameters must set both values before
 * Where runs.
 */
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
            // ToLower is skipped for a null name, so no exception is thrown here.
            var usuario = Usuario == null ? null : Usuario.ToLower();
            return query.Where(x => (x.Login.ToLower() == usuario ||
                x.Email.ToLower() == usuario) && x.Senha == Senha);
        }

        public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
