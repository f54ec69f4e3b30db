/*
 * Serves paged user searches for several screens. Every action funnels into ObterUsuarios and
 * differs only in its exclusion key and subordinate mode. ObterUsuarios parses the packed
 * parameter string once and reads company, position, department, unit, location, profile, sex,
 * status and checkbox filters from it. When a ControllerContext exists, it narrows companies to
 * those visible to the logged-in user. It strips accents from the search term and builds
 * pagination. It then calls either the service's subordinate listing for a manager or its general
 * listing, and returns the rows with that pagination through ReturnList.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Extensions;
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
using System.Globalization;
using System.Text;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class UsuarioController : LgFullController<Usuario>
    {
        #region Propriedades

        /// <summary>
        /// The as-cast yields null if base.Service is not a UsuarioService, so the listing calls
        /// depend on that service type.
        /// </summary>
        public new UsuarioService Service { get { return base.Service as UsuarioService; } }

        #endregion

        /// <summary>
        /// Listagem de usuários
        /// </summary>
        /// <param name="parametros">parametros de filtro de usuários</param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            bool testeMockado = (ControllerContext == null);
            // An empty exclusion key makes ObterUsuarios read both UsuarioIncluir and
            // UsuarioExcluir from the parameters.
            return this.ObterUsuarios(parametros, string.Empty, false, testeMockado);
        }

        /// <summary>
        /// Listagem de usuários aba de incluir, neste caso necessita filtrar os usuários do grid esquerdo para caso da paginação não aparecer o mesmo usuário do grid direito
        /// </summary>
        /// <param name="parametros">parametros de filtro de usuários</param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemUsuariosIncluir(string parametros = "")
        {
            bool testeMockado = (ControllerContext == null);
            // With this key, only the ids under UsuarioExcluir are collected for the service, and
            // UsuarioIncluir in the request is ignored.
            return this.ObterUsuarios(parametros, "UsuarioExcluir", false, testeMockado);
        }

        /// <summary>
        /// Listagem de Usuários dos gestores
        /// </summary>
        /// <param name="parametros">Parametros para filtrar a pesquisa de usuários</param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Livre)]
        public JsonResult ListagemUsuariosDosGestores(string parametros = "")
        {
            bool testeMockado = (ControllerContext == null);
            // Appends "(&)somenteAtivos=true", which forces the active-only flag on for this
            // screen. With empty parametros the string simply begins with the separator.
            parametros += $"{CaracterDeSeparacaoDeParametrosPadrao}somenteAtivos=true";
            // Passing true routes the search to the subordinate listing of a manager instead of
            // the general listing.
            return this.ObterUsuarios(parametros, string.Empty, true, testeMockado);
        }

        /// <summary>
        /// Listagem de usuários aba de excluir, neste caso necessita filtrar os usuários do grid direito para caso da paginação não aparecer o mesmo usuário do grid esquerdo
        /// </summary>
        /// <param name="parametros">parametros de filtro de usuários</param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemUsuariosExcluir(string parametros = "")
        {
            bool testeMockado = (ControllerContext == null);
            // The mirror of the include tab: only ids under UsuarioIncluir are collected for the
            // service.
            return this.ObterUsuarios(parametros, "UsuarioIncluir", false, testeMockado);
        }

        #region Métodos Privados

        /// <summary>
        /// Consulta paginada de usuários
        /// </summary>
        /// <param name="parametros">Parametros para filtrar a pesquisa</param>
        /// <param name="filtrarUsuarios">Filtro de usuários a ser adicionado a pesquisa, passar a chave para remover os usuários excluídos ou os incluídos.<param>
        /// <param name="subordinadosDoGestor">Pesquisa apenas sobre os usuários gerenciados pelo gestor logado no momento da pesquisa</param>
        /// <param name="testeMockado">informa se está sendo executado por teste unitário</param>
        private JsonResult ObterUsuarios(string parametros = "", string filtrarUsuarios = "", bool subordinadosDoGestor = false, bool testeMockado = false)
        {
            #region Seguraça das Colunas

            // The parameter string is parsed once here, and every later section reads from this
            // same dictionary.
            Dictionary<string, string> pars = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            var empresaIds = string.Empty;
            var cargosIds = string.Empty;
            var departamentosIds = string.Empty;
            var unidadeIds = string.Empty;

            pars.TryGetValue("Empresa", out empresaIds);
            pars.TryGetValue("Cargo", out cargosIds);
            pars.TryGetValue("Departamento", out departamentosIds);
            pars.TryGetValue("Unidade", out unidadeIds);

            #region Seguraça das Colunas

            // Each filter becomes a concrete int list split on commas, ready to be replaced or
            // filtered below.
            var empresasIdsArray = UtilitarioDeParametros.ObterIds(empresaIds, CaracterSeparadorDeIdsPadrao).ToList();
            var cargosIdsArray = UtilitarioDeParametros.ObterIds(cargosIds, CaracterSeparadorDeIdsPadrao).ToList();
            var departamentosIdsArray = UtilitarioDeParametros.ObterIds(departamentosIds, CaracterSeparadorDeIdsPadrao).ToList();
            var unidadeIdArray = UtilitarioDeParametros.ObterIds(unidadeIds, CaracterSeparadorDeIdsPadrao).ToList();

            // A null ControllerContext skips company visibility entirely and uses the requested
            // companies as given.
            if (!testeMockado)
            {
                if (empresasIdsArray.Any())
                {
                    var listaEmpresasVisiveis = EmpresaPorVisibilidade.Select(empresa => empresa.Id);

                    // Keeps only requested companies the user can see. For example, a request for
                    // 3,8 with visible companies 3 and 5 leaves [3].
                    empresasIdsArray = empresasIdsArray.Where(emp => listaEmpresasVisiveis.Contains(emp)).ToList();
                }
                else
                {
                    // Fetches the companies this spec returns for an empty term in one page of
                    // int.MaxValue items. That count is compared with how many the user can see.
                    var correspondenciachecarNumeroEmpresas = CreateSpec<EmpresaPorTermoSpec>()
                        .DefinaPatametros("", null, true);

                    var listachecarNumeroEmpresas = correspondenciachecarNumeroEmpresas.List(new Selsalio.Arquitetura.Model.LgPagination(0, true, int.MaxValue)) as List<NomeId>;

                    //Apenas mando para o filtro a lista de empresas quando nem todas as empresas forem visiveis
                    //caso contrario ele consultara a spec com empresa vazia = todos
                    if (listachecarNumeroEmpresas.Count() > EmpresaPorVisibilidade.Count())
                    {
                        // For example, 12 companies in total with 4 visible sends those 4 ids.
                        // With all 12 visible the list stays empty.
                        empresasIdsArray = EmpresaPorVisibilidade.Select(empresa => empresa.Id).ToList();
                    }
                }
            }
            #endregion

            #endregion

            #region Busca e Montagem Object

            #region Localidades

            string paisIds = string.Empty;
            string estadoIds = string.Empty;
            string cidadeIds = string.Empty;

            // Absent location keys leave these strings null.
            pars.TryGetValue("Pais", out paisIds);
            pars.TryGetValue("Estado", out estadoIds);
            pars.TryGetValue("Cidade", out cidadeIds);

            var paisIdsArray = UtilitarioDeParametros.ObterIds(paisIds, CaracterSeparadorDeIdsPadrao).ToList();
            var estadoIdsArray = UtilitarioDeParametros.ObterIds(estadoIds, CaracterSeparadorDeIdsPadrao).ToList();
            var cidadeIdsArray = UtilitarioDeParametros.ObterIds(cidadeIds, CaracterSeparadorDeIdsPadrao).ToList();
            
            #endregion

            #region Filtros

            string perfilIds = string.Empty;
            string sexo = string.Empty;

            // Sexo goes through the same id parser as the profile ids, so its values are read as
            // comma-separated numbers.
            pars.TryGetValue("PerfilDeUsuario", out perfilIds);
            pars.TryGetValue("Sexo", out sexo);

            var perfilIdsArray = UtilitarioDeParametros.ObterIds(perfilIds, CaracterSeparadorDeIdsPadrao).ToList();
            var sexoIdsArray = UtilitarioDeParametros.ObterIds(sexo, CaracterSeparadorDeIdsPadrao).ToList();
            
            #endregion

            #region CheckBoxes

            string status = string.Empty;
            string checkBoxSomenteAtivos = string.Empty;
            string termo = string.Empty;
            string idEsperado = string.Empty;
            string UsuariosIncluir = string.Empty;
            string UsuariosExcluir = string.Empty;

            pars.TryGetValue("idEsperado", out idEsperado);
            pars.TryGetValue("somenteAtivos", out checkBoxSomenteAtivos);
            pars.TryGetValue("status_usuario", out status);
            pars.TryGetValue("_termo", out termo);

            // _termo takes precedence. The plain termo key is read only when _termo is absent, not
            // when it is present but empty.
            if (termo == null)
            {
                pars.TryGetValue("termo", out termo);
            }

            // The term is compared without accents, and a missing term becomes an empty string.
            termo = RemoveDiacritics(termo) ?? string.Empty;

            // Without an exclusion key, both lists are read from their own keys. With a key, that
            // key's ids land in UsuariosIncluir while UsuariosExcluir stays empty.
            if (string.IsNullOrWhiteSpace(filtrarUsuarios))
            {
                pars.TryGetValue("UsuarioIncluir", out UsuariosIncluir);
                pars.TryGetValue("UsuarioExcluir", out UsuariosExcluir);
            }
            else
            {
                pars.TryGetValue(filtrarUsuarios, out UsuariosIncluir);
            }
            
            var idsUsuariosEsperadosArray = UtilitarioDeParametros.ObterIds(idEsperado, CaracterSeparadorDeIdsPadrao).ToList();
            var idsUsuariosParaIncluirArray = UtilitarioDeParametros.ObterIds(UsuariosIncluir, CaracterSeparadorDeIdsPadrao).ToList();
            var idsUsuariosParaExcluirArray = UtilitarioDeParametros.ObterIds(UsuariosExcluir, CaracterSeparadorDeIdsPadrao).ToList();

            var mostrarSomenteAtivos = false;

            if (checkBoxSomenteAtivos != null)
            {
                // A missing or unparsable value leaves the flag false, since TryParse sets false
                // on failure.
                bool.TryParse(checkBoxSomenteAtivos, out mostrarSomenteAtivos);
            }

            EnumTipoStatus tipoStatus = EnumTipoStatus.Nenhum;

            if (!string.IsNullOrWhiteSpace(status))
            {
                // Accepts an EnumTipoStatus member name or a numeric string. On failure TryParse
                // sets tipoStatus to the enum's zero value.
                System.Enum.TryParse(status, out tipoStatus);
            }

            // Include and exclude ids are merged into one list with duplicates kept. For example,
            // UsuarioIncluir=4,9 and UsuarioExcluir=9 give [4, 9, 9].
            var idsUsuariosEncontrados = new List<int>();
            idsUsuariosEncontrados.AddRange(idsUsuariosParaIncluirArray);
            idsUsuariosEncontrados.AddRange(idsUsuariosParaExcluirArray);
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

            #region Busca

            List<VMUsuarioBasico> listaUsuariosEncontradas = new List<VMUsuarioBasico>();

            if (subordinadosDoGestor)
            {
                string idDoGestor = string.Empty;
                string termoFiltraDocumentoeCargo = string.Empty;

                pars.TryGetValue("idDoGestor", out idDoGestor);
                pars.TryGetValue("termoFiltraDocumentoECargo", out termoFiltraDocumentoeCargo);

                var idDoGestorInt = 0;
                var termoFiltraDocumentoECargoBool = false;

                // An unparsable idDoGestor leaves 0, and an unparsable termoFiltraDocumentoECargo
                // leaves false.
                int.TryParse(idDoGestor, out idDoGestorInt);
                bool.TryParse(termoFiltraDocumentoeCargo, out termoFiltraDocumentoECargoBool);

                // A missing, non-numeric or non-positive manager id falls back to the logged-in
                // user's id.
                if (idDoGestorInt <= 0)
                {
                    idDoGestorInt = UsuarioLogado.Id;
                }

                // Same filters as the general listing, plus the manager id and the flag for
                // filtering the term by document and position.
                listaUsuariosEncontradas = Service.ListagemSubordinados(
                    idDoGestorInt,
                    termo,
                    termoFiltraDocumentoECargoBool,
                    idsUsuariosEsperadosArray,
                    idsUsuariosEncontrados,
                    mostrarSomenteAtivos,
                    tipoStatus,
                    perfilIdsArray,
                    sexoIdsArray,
                    paisIdsArray,
                    estadoIdsArray,
                    cidadeIdsArray,
                    empresasIdsArray,
                    cargosIdsArray,
                    departamentosIdsArray,
                    unidadeIdArray,
                    pagination);

            }
            else
            {
                // The order of the filter arguments must match the service signature, since almost
                // all of them are List<int>.
                listaUsuariosEncontradas = Service.Listagem(
                    termo,
                    idsUsuariosEsperadosArray,
                    idsUsuariosEncontrados,
                    mostrarSomenteAtivos,
                    tipoStatus,
                    perfilIdsArray,
                    sexoIdsArray,
                    paisIdsArray,
                    estadoIdsArray,
                    cidadeIdsArray,
                    empresasIdsArray,
                    cargosIdsArray,
                    departamentosIdsArray,
                    unidadeIdArray,
                    pagination);
            }
            #endregion

            #endregion

            // The rows and the same pagination object used by the service are wrapped in the
            // standard API response.
            return ReturnList(listaUsuariosEncontradas, pagination);
        }

        /// <summary>
        /// Removes accents by decomposing to FormD, dropping non-spacing marks and recomposing to
        /// FormC, so "São José" becomes "Sao Jose". A null input returns null.
        /// </summary>
        private string RemoveDiacritics(string text)
        {
            if (text == null)
            {
                return null;
            }

            string normalized = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            foreach (char c in normalized)
            {
                UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c); 
                // Only NonSpacingMark characters are dropped. Spacing and enclosing combining
                // marks are kept.
                if (cat != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }

            var result = sb.ToString().Normalize(NormalizationForm.FormC);
            return result;
        }
    }

    #endregion
}
