/*
 * Serves an admin-only, paged JSON lookup of responsible bodies as NomeIdCodigo projections.
 * Listagem reads a term, expected ids and paging values from one delimited parametros string and
 * hands them to OrgaoResponsavelPorTermoSpec. Unlike the cost-centre listing, it applies no
 * company filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LgAtributos;
using LgEnumeradores;
using LgModel;
using LgEntidades;
using LgEspecificacoes;
using LgVModel;
using LgUtilitarios;
using RetornoDeAPI = LgEntidades.RetornoDeAPI;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class OrgaoResponsavelController : LgFullController<OrgaoResponsavel>
    {
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            bool isUsuarioLogado = ControllerContext != null ? false : true;

            string idEsperado = string.Empty, termo = string.Empty;
            var paramentros = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            paramentros.TryGetValue("idEsperado", out idEsperado);
            paramentros.TryGetValue("_termo", out termo);

            int itensDaPagina = 10, pagina = 0;
            bool inicieNoZero = false;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(paramentros, out itensDaPagina, out pagina, out inicieNoZero);
            // A page size of 0 read from the parameters falls back to 10, so a request that leaves
            // it unset still gets ten rows.
            itensDaPagina = itensDaPagina == 0 ? 10 : itensDaPagina;

            // idEsperado is read as a list of ids split on commas.
            IEnumerable<int> ids = UtilitarioDeParametros.ObterIds(idEsperado, ",");

            var paginacao = new LgPaginacao(pagina, inicieNoZero, itensDaPagina);

            var spec = this.CreateSpec<OrgaoResponsavelPorTermoSpec>();
            // The ids are made into a list before the spec receives them. The spec gets only the
            // term, the ids and a flag.
            spec.DefinaPatametros(termo, ids.ToList(), true);
            var objetos = this.Service.ListSelect<NomeIdCodigo>(spec, paginacao);

            return this.ReturnList(objetos, paginacao);
        }

        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            return this.ReturnObject(new OrgaoResponsavel());
        }
    }
}
