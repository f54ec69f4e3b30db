/*
 * Filters GrupoAcessoIndicadoPara rows to those of one access group, whose id is set through
 * DefineParameters, which returns the same instance for chaining.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class GrupoAcessoIndicadoParaPorIdGrupoAcessoSpec : LgFullSpecification<GrupoAcessoIndicadoPara>
    {
        private int IdGrupoAcesso { get; set; }

        public GrupoAcessoIndicadoParaPorIdGrupoAcessoSpec DefineParameters(int idGrupoAcesso)
        {
            IdGrupoAcesso = idGrupoAcesso;
            return this;
        }

        public override IQueryable<GrupoAcessoIndicadoPara> Where(IQueryable<GrupoAcessoIndicadoPara> query)
        {
            return query.Where(x => x.IdGrupoAcesso == IdGrupoAcesso);
        }

        public override IOrderedQueryable<GrupoAcessoIndicadoPara> Order(IQueryable<GrupoAcessoIndicadoPara> query)
        {
            // Every row left by Where shares the same IdGrupoAcesso, so this ordering sets no
            // particular order among the results.
            return query.OrderBy(x => x.IdGrupoAcesso);
        }
    }
}
