using LgService;
using LgModel;
using System.Web.Mvc;
using System.Linq;
using LgEntidades;
using LgVModel;
using LgUtilitarios;
using LgAtributos;
using LgEnumeradores;

namespace LgController
{
    /// <summary>
    /// Administrator endpoints over CursoExtracurricularInstrutor records: filtered listing,
    /// instructor autocomplete and lookup.
    /// </summary>
    [BelongsToArea(AreaName = "INFRA", AreaType = LgEnumeradores.AreaSistemaTipo.Dados)]
    public class InstrutorExtracurricularController : LgFullController<CursoExtracurricularInstrutor>
    {
        /// <summary>
        /// Null when the base service is not an InstrutorExtracurricularService.
        /// </summary>
        public InstrutorExtracurricularService Service => base.Service as InstrutorExtracurricularService;

        /// <summary>
        /// Lista de CursosExtracurricularInstrutor de acordo com o filtro
        /// </summary>
        /// <param name="parametros">caracter_de_separacao_de_parametros = |,
        /// exemplo: parametros= termo|valueTermo,CurrentPage|0,ItemsPerPage|10,StartAtZero|false
        /// Lista
        /// nível de acesso de administador
        /// termo = ref. nome do curso
        /// curso = 
        /// usuario = 
        /// instrutor = 
        /// CurrentPage = 
        /// ItemsPerPage = 
        /// StartAtZero = 
        /// </param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            var termo = string.Empty;
            var cursos = string.Empty;
            var usuario = string.Empty;
            var instrutor = string.Empty;

            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("termo", out termo);
            // The key is 'curso', singular, even though its value is parsed as a list of course
            // ids.
            parDeParametro.TryGetValue("curso", out cursos);
            parDeParametro.TryGetValue("usuario", out usuario);
            parDeParametro.TryGetValue("instrutor", out instrutor);

            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage;

            // Each list is split with ObterIds' default separator and materialized before the
            // service call.
            var idCursos = UtilitarioDeParametros.ObterIds(cursos).ToList();
            var idUsuarios = UtilitarioDeParametros.ObterIds(usuario).ToList();
            var idInstrutores = UtilitarioDeParametros.ObterIds(instrutor).ToList();

            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var retorno = Service.Listagem(termo, idCursos, idUsuarios, idInstrutores, pagination);

            return ReturnList(retorno, pagination);
        }

        /// <summary>
        /// Lista as CursosExtracurricularInstrutor de acordo com o filtro
        /// </summary>
        /// <param name="query">
        /// Lista Autocomplete
        /// nível de acesso de administrador
        /// query = termo a ser pesquisado
        /// itens por página = 5 em chamada interna, 20 nas demais
        /// </param>
        [AcceptVerbs(HttpVerbs.Post | HttpVerbs.Get)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // ControllerContext is null only on direct calls from code. Those calls get 5 items,
            // while MVC requests get 20.
            int itemsPerPage = ControllerContext == null ? 5 : 20;

            // Fixed page 0 with startAtZero false, whereas the institution autocomplete uses page
            // 0 with startAtZero true.
            LgPaginacao pagination = new LgPaginacao(0, false, itemsPerPage);
            var retorno = Service.ListagemInstrutoresAutoComplete(query, pagination);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// Retorna um instrutor extracurricular
        /// </summary>
        /// <param name="id">id do instrutorExtracurricular</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Find receives a model carrying only the Id.
            var instrutor = new LgModel.CursoExtracurricularInstrutor { Id = id };
            var retorno = Service.Find(instrutor);
            return ReturnObject(retorno);
        }
    }
}
