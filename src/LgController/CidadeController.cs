/*
 * Serves a paged JSON listing of cities filtered by search term, state ids, country ids and
 * specific expected ids. Unlike the company-scoped listings it applies no visibility filter and
 * has no test-mode branch. The parameter string is split into pairs, paging is read from the same
 * pairs, and every id list is materialized before being set on a CidadePorTermoEEstadoSpec.
 */
using LgAtributos;
using LgEnumeradores;
using LgEntidades;
using LgService;
using LgVModel;
using System.Linq;
using System.Web.Mvc;
using LgUtilitarios;
using LgEspecificacoes;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class CidadeController : LgFullController<LgModel.Cidade>
    {
        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            string idEsperado = string.Empty;
            string termo = string.Empty;
            string idEstado = string.Empty;
            string idPais = string.Empty;


            var parsParams = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parsParams.TryGetValue("idEsperado", out idEsperado);
            parsParams.TryGetValue("Estado", out idEstado);
            parsParams.TryGetValue("Pais", out idPais);
            parsParams.TryGetValue("_termo", out termo);
            int pageSize, pageIndex;
            bool onlyActive;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parsParams, out pageSize, out pageIndex, out onlyActive);

            // A page size of 0 becomes 10.
            pageSize = pageSize == 0 ? 10 : pageSize;

            LgPaginacao paginacao = new LgPaginacao(pageIndex, onlyActive, pageSize);
            var idEstados = idEstado.ObterIds(",").ToList();
            var idPaises = idPais.ObterIds(",").ToList();

            var idEsperados = idEsperado.ObterIds(",").ToList();


            var spec = this.CreateSpec<CidadePorTermoEEstadoSpec>();
            spec.DefinaParametros(termo, idEstados, idPaises, idEsperados);
            // Rows are projected to VMCidade and returned together with the paging state.
            var listaCidades = Service.ListSelect<VMCidade>(spec, paginacao);
            return ReturnList(listaCidades, paginacao);

        }


    }
}
