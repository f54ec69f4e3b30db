/*
 * Selects the course recommendation rows whose IdCurso equals the value passed to
 * DefineParameters, ordered by that same column.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class CursoIndicadoParaPorIdCursoSpec: LgFullSpecification<CursoIndicadoPara>
    {
        private Int32 IdCurso { get; set; }

        /// <summary>
        /// Returns this so the call can be chained. It must run before Where, otherwise IdCurso is
        /// 0 and only rows with IdCurso 0 match.
        /// </summary>
        public CursoIndicadoParaPorIdCursoSpec DefineParameters(Int32 idCurso)
        {
            this.IdCurso = idCurso;

            return this;

        }

        public override IQueryable<CursoIndicadoPara> Where(IQueryable<CursoIndicadoPara> query)
        {
            return query.Where(x => x.IdCurso == IdCurso);
        }

        public override IOrderedQueryable<CursoIndicadoPara> Order(IQueryable<CursoIndicadoPara> query)
        {
            return query.OrderBy(x => x.IdCurso);
        }
    }
}
