/*
 * A query specification that filters Curso rows to the one whose Id equals the value given to
 * DefineParameters. It projects each match to its Id, so the result type is int rather than Curso.
 * DefineParameters returns the same instance for chaining and must run first, otherwise IdCurso is
 * 0. Order sorts the projected ids in ascending order.
 */
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System;
using System.Linq;
using System.Linq.Expressions;
using LgService;
using LgEnumeradores;

namespace selsalio.infraestrutura.Escopos.curso
{
    public class CursoPorIdSpec : LgFullSelectSpecification<Curso, Int32>
    {
        private int IdCurso;

        public CursoPorIdSpec DefineParameters(
            int idCurso)
        {
            this.IdCurso = idCurso;

            return this;
        }

        public override IQueryable<int> Where(IQueryable<Curso> query)
        {
            var retorno = query.Where(curso => curso.Id == IdCurso);

            var retorno2 = retorno.Select(curso => curso.Id);

            return retorno2;
        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(idCurso => idCurso);
        }
    }

}
