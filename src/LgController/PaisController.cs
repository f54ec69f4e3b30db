/*
 * Serves a paged JSON listing of countries filtered by search term and by a comma-separated list
 * of expected ids. The parameter string is split into key/value pairs, paging is read from them
 * with a default page size of 10, and a PaisPorTermoSpec drives a service query that projects
 * NomeId rows.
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
    public class PaisController : LgFullController<LgModel.Pais>
    {
        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            string idEsperado = string.Empty;
            string termo = string.Empty;
            
            var parsParams = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parsParams.TryGetValue("idEsperado", out idEsperado);
            parsParams.TryGetValue("_termo", out termo);
            int pageSize, pageIndex;
            bool onlyActive;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parsParams, out pageSize, out pageIndex, out onlyActive);

            pageSize = pageSize == 0 ? 10 : pageSize;

            LgPaginacao paginacao = new LgPaginacao(pageIndex, onlyActive, pageSize);
            // Despite its name, idEstados holds the ids parsed from idEsperado.
            var idEstados = idEsperado.ObterIds(",").ToList();


            var spec = this.CreateSpec<PaisPorTermoSpec>();
            spec.DefinaPatametros(termo,idEstados);
            var listaCidades = Service.ListSelect<NomeId>(spec, paginacao);
            // The NomeId rows are returned together with the paging state.
            return ReturnList(listaCidades, paginacao);
        }
    }
}
