/*
 * Returns users whose full name equals the given one, ignoring case, ordered by name.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System;

namespace LgEspecificacoes
{
    public class UsuarioPorNomeSpec : LgFullSpecification<Usuario>
    {
        private string Nome { get; set; }

        public UsuarioPorNomeSpec DefineParameters(string nome)
        {
            this.Nome = nome?.ToLower();

            return this;

        }

        public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
        {
            // This is exact equality after lowercasing both sides, not a substring match; the
            // parameter was already lowercased in DefineParameters.
            query = query.Where(x => x.Nome.ToLower().Equals(Nome));

            return query;
        }

        public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
