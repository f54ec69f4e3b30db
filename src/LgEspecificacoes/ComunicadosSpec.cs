/*
 * Selects the Comunicados whose EnviadoEm is null and orders them by Id. DefineParameters takes no
 * input and only returns the instance for chaining.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class ComunicadosSpec
        : LgFullSpecification<Comunicados>
    {
        public ComunicadosSpec DefineParameters()
        {
            return this;
        }

        public override IQueryable<Comunicados> Where(IQueryable<Comunicados> query)
        {
            return query.Where(comunicado => comunicado.EnviadoEm == null);
        }

        public override IOrderedQueryable<Comunicados> Order(IQueryable<Comunicados> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
