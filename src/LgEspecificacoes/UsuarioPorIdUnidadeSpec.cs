/*
 * Lists the users assigned to one unit by matching IdEmpresaUnidade against the id passed to
 * DefineParameters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UsuarioPorIdUnidadeSpec : LgFullSpecification<Usuario>
    {
        private Int32 IdUnidade { get; set; }

        public UsuarioPorIdUnidadeSpec DefineParameters(Int32 idUnidade)
        {
            this.IdUnidade = idUnidade;

            return this;

        }

        public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
        {
            return query.Where(x => x.IdEmpresaUnidade == IdUnidade);
        }

        public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
        {
            // All returned users share IdEmpresaUnidade, so this key leaves their order among
            // themselves to the provider.
            return query.OrderBy(x => x.IdEmpresaUnidade);
        }
    }
}
