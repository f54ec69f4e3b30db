/*
 * Answers a POST with a paged list of states, filtered by a search term, a set of country ids and
 * a set of expected ids. Listagem splits the packed parametros string into key/value pairs and
 * reads paging settings from those same pairs. It turns the id strings into int lists and fills an
 * EstadoPorTermoEPais spec. The paged EstadoPais projection goes back through ReturnList together
 * with the pagination used.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using LgAtributos;
using LgEnumeradores;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class EstadoController : LgFullController<Estado>
    {
        /// <summary>
        /// Consulta paginada de Estados por Termo e País
        /// </summary>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            #region Parâmetros Padrões do Método
            string paisIds = string.Empty;
            string idEsperado = string.Empty;
            string termo = string.Empty;

            #region Tratamento de Parâmetros

            // Pairs are split on the "(&)" marker. A key that is absent leaves its variable null,
            // not empty, because TryGetValue writes default on a miss.
            Dictionary<string, string> pars = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);

            pars.TryGetValue("Pais", out paisIds);
            pars.TryGetValue("idEsperado", out idEsperado);
            pars.TryGetValue("_termo", out termo);

            #endregion

            #region Paginação

            int itemsPerPage = 10;
            int currentPage = 0;
            var startAtZero = false;

            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(pars, out itemsPerPage, out currentPage, out startAtZero);

            // A page size of 0 read from the parameters becomes 10, the same as
            // ItemsPerPagePadrao.
            itemsPerPage = (itemsPerPage == 0) ? 10 : itemsPerPage;
            var pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);

            #endregion

            
            #endregion

            #region Conversões para Int

            // Country and expected ids arrive as comma-separated lists in the pair values and are
            // split on CaracterSeparadorDeIdsPadrao.
            var paisIdsArray = UtilitarioDeParametros.ObterIds(paisIds, CaracterSeparadorDeIdsPadrao).ToList();
            var idEsperadoArray = UtilitarioDeParametros.ObterIds(idEsperado, CaracterSeparadorDeIdsPadrao).ToList();
            #endregion

            #region Busca

            var correspondencia = CreateSpec<EstadoPorTermoEPais>();
            correspondencia.DefinaPatametros(termo, paisIdsArray, idEsperadoArray);

            List<EstadoPais> lista = Service.ListSelect<EstadoPais>(correspondencia, pagination);

            #endregion

            // The pagination object that ListSelect used is the one returned, so the client sees
            // the paging the query actually applied.
            return ReturnList(lista, pagination);
        }
    }
}
