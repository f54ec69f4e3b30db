/*
 * Provides administrator JSON actions for extracurricular institutions: paged listing,
 * autocomplete, lookup, removal, update and creation. The two list actions build a specification
 * with CreateSpec, give it the search term through DefineParameters and ask the service for a
 * projection: NomeId for the listing and TextId for autocomplete. The remaining actions hand an id
 * or a posted entity straight to the service and wrap the result with ReturnObject.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;
using LgAtributos;
using LgConversor;
using LgEnumeradores;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;
using LgImportacao;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = LgEnumeradores.AreaSistemaTipo.Dados)]
    public class InstituicaoExtracurricularController : LgFullController<InstituicaoExtracurricular>
    {
        /// <summary>
        /// The as cast yields null if the base service has another type.
        /// </summary>
        public InstituicaoExtracurricularService Service => base.Service as InstituicaoExtracurricularService;

        /// <summary>
        /// Listagem das instituições
        /// </summary>
        /// <param name="parametros">
        /// caracter_de_separacao_de_parametros = |,
        /// exemplo: parametros= termo|valueTermo,CurrentPage|0,ItemsPerPage|10,StartAtZero|false
        /// nível de acesso: administrador
        /// ItemsPerPage = numero de itens por página
        /// StartAtZero = iniciar na página zero
        /// CurrentPage = pagina atual
        /// termo = termo de busca
        /// </param>
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult Listagem(string parametros = "")
        {
            var termo = string.Empty;

            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            // termo is null when the key is missing and goes to the spec unchanged.
            parDeParametro.TryGetValue("termo", out termo);

            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            // The out call overwrites the initial values, and a zero page size is then replaced by
            // 10.
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage;

            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            // The spec has to receive its term through DefineParameters before ListSelect runs it
            // with the paging.
            var spec = CreateSpec<InstituicaoExtracurricularNomeIdPorTermoSpec>();
            spec.DefineParameters(termo);
            var retorno = Service.ListSelect<NomeId>(spec, pagination);
            return ReturnList(retorno, pagination);            
        }

        /// <summary>
        /// Listagem das Instituições
        /// </summary>
        /// <param name="query">termo a ser pesquisado</param>
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Post | HttpVerbs.Get)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // Autocomplete ignores any paging input: it always requests the first 20 matches with
            // startAtZero true, and it replies through ReturnObject rather than ReturnList.
            LgPaginacao pagination = new LgPaginacao(0, true, 20);
            var spec = CreateSpec<InstituicaoExtracurricularTextIdPorTermoSpec>();
            spec.DefineParameters(query);
            var retorno = Service.ListSelect<TextId>(spec, pagination);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// Retorna uma instituição
        /// </summary>
        /// <param name="id">id da instituição</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Find receives a model that carries only the requested Id.
            var instituicao = new LgModel.InstituicaoExtracurricular { Id = id };
            var retorno = Service.Find(instituicao);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// remove a instituição
        /// </summary>
        /// <param name="id">id da instituição</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Remocao(int id)
        {
            var retorno = Service.Remover(id);
            return ReturnObject(retorno);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Atualizacao(InstituicaoExtracurricular entidade)
        {
            var retorno = Service.Editar(entidade);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// Cadastro accepts GET as well as POST, while Atualizacao accepts POST only.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post | HttpVerbs.Get)]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Cadastro(InstituicaoExtracurricular entidade)
        {

            var retorno = Service.Cadastrar(entidade);
            return ReturnObject(retorno);
        }
    }
}
