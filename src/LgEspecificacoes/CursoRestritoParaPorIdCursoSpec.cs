/*
 * Picks the restriction rows of one course: DefineParameters records the course id and Where
 * compares each row's IdCurso to it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class CursoRestritoParaPorIdCursoSpec : LgFullSpecification<CursoRestritoPara>
    {
        private Int32 IdCurso { get; set; }

        public CursoRestritoParaPorIdCursoSpec DefineParameters(Int32 idDoCurso)
        {
            this.IdCurso = idDoCurso;

            return this;

        }

        public override IQueryable<CursoRestritoPara> Where(IQueryable<CursoRestritoPara> query)
        {
            return query.Where(x => x.IdCurso == IdCurso);
        }

        public override IOrderedQueryable<CursoRestritoPara> Order(IQueryable<CursoRestritoPara> query)
        {
            // Every row that passed Where has the same IdCurso, so this sort does not fix an order
            // among them.
            return query.OrderBy(x => x.IdCurso);
        }
    }
}
