/*
 * Turns the user-trail link rows of one trail into a list of their IdUsuario values, sorted
 * ascending.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class IdUsuarioUsuariosTrilhaPorIdTrilhaSpec : LgFullSelectSpecification<UsuariosTrilha, Int32>
    {
        private Int32 IdTrilha { get; set; }

        public IdUsuarioUsuariosTrilhaPorIdTrilhaSpec DefineParameters(Int32 idDaTrilha)
        {
            IdTrilha = idDaTrilha;

            return this;
        }

        public override IQueryable<int> Where(IQueryable<UsuariosTrilha> query)
        {
            // The projection runs after filtering, so one id comes out per link row; a user linked
            // twice to the trail appears twice.
            return query.Where(usuarioTrilha => usuarioTrilha.IdTrilha == IdTrilha).Select(usuarioTrilha => usuarioTrilha.IdUsuario);
        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
