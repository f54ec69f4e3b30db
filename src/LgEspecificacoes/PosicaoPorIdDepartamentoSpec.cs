/*
 * Selects the positions of one department, ordered by Id. DefineParameters stores the department
 * id that Where reads and returns the instance, so the call can be chained.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PosicaoPorIdDepartamentoSpec : LgFullSpecification<Posicao>
    {
        private int IdDepartamento
        {
            get;
            set;
        }

        public PosicaoPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;
            return this;
        }

        public override IQueryable<Posicao> Where(IQueryable<Posicao> query)
        {
            // A department id with no positions yields an empty query.
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }

        public override IOrderedQueryable<Posicao> Order(IQueryable<Posicao> query)
        {
            return query.OrderBy(x => x.Id);
        }

    }
}
