/*
 * Returns the Posicao rows whose IdCargo equals the id passed to DefineParameters, sorted by Id
 * ascending; DefineParameters returns the same instance so the call can be chained into a query.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PosicaoPorIdCargoSpec : LgFullSpecification<Posicao>
    {
        int IdCargo { get; set; }
        public PosicaoPorIdCargoSpec DefineParameters(int id)
        {
            IdCargo = id;
            return this;
        }

        public override IQueryable<Posicao> Where(IQueryable<Posicao> query)
        {
            return query.Where(x => x.IdCargo == IdCargo);
        }

        public override IOrderedQueryable<Posicao> Order(IQueryable<Posicao> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

}
