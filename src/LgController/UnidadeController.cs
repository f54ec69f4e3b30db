/*
 * Exposes paged search, lookup, edit, create and delete endpoints for units through
 * UnidadeExtracurricularService. Listagem parses the packed parameter string, builds paging and
 * converts the id lists. When a ControllerContext exists, it narrows the company filter to the
 * companies visible to the logged-in user before querying a UnidadePorTermoEEmpresa spec. The
 * write actions resolve an acting user id, pass it to the service with the null-context flag, and
 * serialize the service's result in camelCase through ReturnObject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using LgEspecificacoes;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class UnidadeController : LgFullController<Unidade>
    {
        #region Propriedades
        
        /// <summary>
        /// The as-cast yields null when base.Service is of another type, so every action here
        /// depends on the base service being a UnidadeExtracurricularService.
        /// </summary>
        public new UnidadeExtracurricularService Service { get { return base.Service as UnidadeExtracurricularService; } }

        #endregion

        /// <summary>
        /// Consulta paginada de Unidades por Termo, Empresa, Cidade e Estado
        /// </summary>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            #region Parâmetros Padrões do Método

            // A null ControllerContext turns off the company visibility step below. That step
            // reads the logged-in user from HttpContext.
            bool testeMockado = (ControllerContext == null);

            var empresaIds = string.Empty;
            var cidadeIds = string.Empty;
            var idEsperado = string.Empty;
            var estadoIds = string.Empty;
            var termo = string.Empty;

            #region Tratamento de Parâmetros

            Dictionary<string, string> pars = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);

            // Each absent key leaves its variable null, because TryGetValue writes default on a
            // miss.
            pars.TryGetValue("idEsperado", out idEsperado);
            pars.TryGetValue("Empresa", out empresaIds);
            pars.TryGetValue("Estado", out estadoIds);
            pars.TryGetValue("Cidade", out cidadeIds);
            pars.TryGetValue("_termo", out termo);

            #endregion

            #region Paginação

            int itemsPerPage = 10;
            int currentPage = 0;
            var startAtZero = false;

            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(pars, out itemsPerPage, out currentPage, out startAtZero);

            // A page size of 0 becomes 10.
            itemsPerPage = (itemsPerPage == 0) ? 10 : itemsPerPage;
            var pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);

            #endregion

            #endregion

            #region Conversões para Int

            // These stay deferred sequences. The company filter below wraps empresaIdsArray and is
            // evaluated only when the spec arguments are materialized.
            var empresaIdsArray = UtilitarioDeParametros.ObterIds(empresaIds, CaracterSeparadorDeIdsPadrao);
            var cidadeIdsArray = UtilitarioDeParametros.ObterIds(cidadeIds, CaracterSeparadorDeIdsPadrao);
            var unidadeIdsArray = UtilitarioDeParametros.ObterIds(idEsperado, CaracterSeparadorDeIdsPadrao);
            var estadoIdsArray = UtilitarioDeParametros.ObterIds(estadoIds, CaracterSeparadorDeIdsPadrao);

            #region Seguraça das Colunas

            if (!testeMockado)
            {
                if (empresaIdsArray.Any())
                {
                    var listaEmpresasVisiveis = EmpresaPorVisibilidade.Select(empresa => empresa.Id);

                    // Requested companies are kept only if visible. For example, a request for 1,5
                    // with visible companies 1 and 2 leaves only 1, and a request with no visible
                    // match leaves an empty list.
                    empresaIdsArray = empresaIdsArray.Where(emp => listaEmpresasVisiveis.Contains(emp));
                }
                else
                {
                    // When no company is requested, the filter becomes every visible company
                    // instead of staying empty.
                    empresaIdsArray = EmpresaPorVisibilidade.Select(empresa => empresa.Id);
                }
            }

            #endregion

            #endregion

            #region Busca

            var correspondencia = CreateSpec<UnidadePorTermoEEmpresa>();
            // Arguments go in the order term, companies, expected unit ids, cities, states. The
            // ToList calls force the deferred company filter at this point.
            correspondencia.DefinaPatametros(termo, empresaIdsArray.ToList(), unidadeIdsArray.ToList(), cidadeIdsArray.ToList(), estadoIdsArray.ToList());

            List<NomeIdRelacionamento> lista = Service.ListSelect<NomeIdRelacionamento>(correspondencia, pagination);
            
            #endregion

            return ReturnList(lista, pagination);
        }

        /// <summary>
        /// Retorna VMUnidade
        /// </summary>
        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = default(int?))
        {
            // idIdioma is optional and reaches the service unchanged, or null when the request
            // omits it.
            VMUnidade model = Service.Consultar(id, idIdioma);

            return ReturnObject(model);
        }

        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [NewtonsoftDeserialization]
        public JsonResult Edicao(VMUnidade unidade)
        {
            var testeMockado = (ControllerContext == null);
            // With a null context the acting user id is the literal 2. Otherwise it is the
            // logged-in user's id, with 2 also used when UsuarioLogado yields null.
            var idUsuario = testeMockado ? 2 : UsuarioLogado?.Id ?? 2;

            object model = Service.Editar(unidade, testeMockado, idUsuario);

            return ReturnObject(model);
        }

        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [NewtonsoftDeserialization]
        public JsonResult Cadastro(VMUnidade unidade)
        {
            var testeMockado = (ControllerContext == null);
            var idUsuario = testeMockado ? 2 : UsuarioLogado?.Id ?? 2;

            // With a null body the service is never called, and the response is a new, empty
            // Unidade serialized the same way.
            if (unidade != null)
            {
                object model = Service.Cadastro(unidade, testeMockado, idUsuario);
                return ReturnObject(model);
            }

            var novaUnidade = new Unidade();
            return ReturnObject(novaUnidade);
        }

        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [NewtonsoftDeserialization]
        public JsonResult Deletar(int idUnidade)
        {
            var testeMockado = (ControllerContext == null);
            var idUsuario = testeMockado ? 2 : UsuarioLogado?.Id ?? 2;

            // Only the unit id and acting user go to the service, and whatever it returns is
            // serialized as the response.
            var model = Service.Deletar(idUnidade, testeMockado, idUsuario);

            return ReturnObject(model);
        }
    }
}
