/*
 * Selects Curriculo rows whose IdUsuario is in a given list of user ids, sorted by IdUsuario; a
 * null or empty list applies no filter and returns every row.
 */
using System.Collections.Generic;
using System.Linq;
using LgModel;

namespace LgEspecificacoes
{
    public class CurriculoPorIdUsuarioSpec : selsalio.infraestrutura.especificacoes.LgFullSpecification<Curriculo>
    {
        private IEnumerable<int> IdUsuario { get; set; }

        public CurriculoPorIdUsuarioSpec DefineParameters(IEnumerable<int> idUsuario = null)
        {
            // A null list becomes an empty list, so Where can call Any on it.
            IdUsuario = idUsuario ?? new List<int>();
            return this;
        }

        public override IQueryable<Curriculo> Where(IQueryable<Curriculo> query)
        {
            // With an empty list the filter is skipped, so no ids means all curriculos rather than
            // none.
            if (IdUsuario.Any())
                query = query.Where(curriculo => IdUsuario.Contains(curriculo.IdUsuario));
            
            return query;
        }

        public override IOrderedQueryable<Curriculo> Order(IQueryable<Curriculo> query)
        {
            return query.OrderBy(x => x.IdUsuario);
        }
    }
}
