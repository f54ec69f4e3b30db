/*
 * Narrows Cargo rows to those whose IdEmpresaCargoNivel equals the value stored by
 * DefinaPatametros, sorted by Id ascending. DefinaPatametros returns the same instance for
 * chaining and must run before the query; otherwise the filter compares against 0.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Linq;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class CargoPorIdEmpresaCargoNivelSpec : LgFullSpecification<Cargo>
    {
        int IdEmpresaCargoNivel { get; set; }
        public CargoPorIdEmpresaCargoNivelSpec DefinaPatametros(int idEmpresaCargoNivel)
        {
            IdEmpresaCargoNivel = idEmpresaCargoNivel;
            return this;
        }
        public override IOrderedQueryable<Cargo> Order(IQueryable<Cargo> query)
        {
            return query.OrderBy(x => x.Id);
        }
        public override IQueryable<Cargo> Where(IQueryable<Cargo> query)
        {
            return query.Where(x => x.IdEmpresaCargoNivel == IdEmpresaCargoNivel);
        }
    }
}
