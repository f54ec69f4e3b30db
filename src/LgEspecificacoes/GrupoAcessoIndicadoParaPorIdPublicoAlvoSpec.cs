/*
 * Filters GrupoAcessoIndicadoPara rows to one target audience id given to DefineParameters, then
 * orders the matches by access group id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class GrupoAcessoIndicadoParaPorIdPublicoAlvoSpec : LgFullSpecification<GrupoAcessoIndicadoPara>
    {
        private int IdPublicoAlvo { get; set; }

        public GrupoAcessoIndicadoParaPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            return this;
        }

        public override IQueryable<GrupoAcessoIndicadoPara> Where(IQueryable<GrupoAcessoIndicadoPara> query)
        {
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo);
        }

        public override IOrderedQueryable<GrupoAcessoIndicadoPara> Order(IQueryable<GrupoAcessoIndicadoPara> query)
        {
            // Sorting by IdGrupoAcesso lists the matched rows group by group; rows that share a
            // group id get no defined order among themselves.
            return query.OrderBy(x => x.IdGrupoAcesso);
        }
    }
}
