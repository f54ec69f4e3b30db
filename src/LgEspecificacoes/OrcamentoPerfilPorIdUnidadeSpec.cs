/*
 * Selects the OrcamentoPerfil rows of one company unit, matched on IdEmpresaUnidade and ordered by
 * Id ascending.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class OrcamentoPerfilPorIdUnidadeSpec : LgFullSpecification<OrcamentoPerfil>
    {
        private int IdUnidade { get; set; }

        /// <summary>
        /// Call this before Where, because the unit id stays 0 until it is set here. Returns this
        /// for chaining.
        /// </summary>
        public OrcamentoPerfilPorIdUnidadeSpec DefineParameters(int id)
        {
            IdUnidade = id;

            return this;
        }

        public override IQueryable<OrcamentoPerfil> Where(IQueryable<OrcamentoPerfil> query)
        {
            return query.Where(x => x.IdEmpresaUnidade == IdUnidade);
        }

        public override IOrderedQueryable<OrcamentoPerfil> Order(IQueryable<OrcamentoPerfil> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
