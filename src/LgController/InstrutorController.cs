/*
 * Serves administrator JSON actions for instructors: a filtered, paged listing, a lookup by id and
 * removal. The listing turns the parametros string into pairs, reads a search term and an
 * exibirInativos flag, and passes both with a LgPaginacao to the service. Lookup and removal
 * forward the id to the service and wrap the result with ReturnObject.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;
using LgAtributos;
using LgConversor;
using LgEnumeradores;
using LgEntidades;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;
using LgImportacao;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = LgEnumeradores.AreaSistemaTipo.Dados)]
    public class InstrutorController : LgFullController<Instrutor>
    {
        /// <summary>
        /// The as cast yields null if the base service has another type, and each action would then
        /// throw.
        /// </summary>
        public InstrutorService Service => base.Service as InstrutorService;

        /// <summary>
        /// Lista os instrutores de acordo com o filtro
        /// </summary>
        /// <param name="parametros">caracter_de_separacao_de_parametros = |,
        /// exemplo: parametros= termo|valueTermo,CurrentPage|0,ItemsPerPage|10,StartAtZero|false
        /// Lista
        /// nível de acesso: administrador
        /// termo = de acordo com o nome
        /// exibirInativos = 
        /// CurrentPage = 
        /// ItemsPerPage = 
        /// StartAtZero = 
        /// </param>
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Post | HttpVerbs.Get)]
        public JsonResult Listagem(string parametros = "")
        {
            var termo = String.Empty;
            var exibirInativos = String.Empty;

            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("termo", out termo);
            parDeParametro.TryGetValue("exibirInativos", out exibirInativos);

            bool filtroExibirInativos = false;
            // bool.TryParse accepts only true or false, in any letter case. A missing key, 1 or
            // sim all leave the filter false, so it is true only for an explicit true.
            bool.TryParse(exibirInativos, out filtroExibirInativos);

            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            // The out call overwrites the initial values, so a zero page size is replaced by 10 on
            // the next line.
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage;

            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var retorno = Service.Listagem(termo, filtroExibirInativos, pagination);

            return ReturnList(retorno, pagination);           
        }

        /// <summary>
        /// Retorna um instrutor
        /// </summary>
        /// <param name="id">id do instrutor</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Find receives a model that carries only the requested Id.
            var instrutor = new LgModel.Instrutor { Id = id };
            var retorno = Service.Find(instrutor);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// Remove o instrutor
        /// </summary>
        /// <param name="id">id do instrutor</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Remocao(int id)
        {
            // Removal goes through Service.Deletar with the bare id.
            var retorno = Service.Deletar(id);
            return ReturnObject(retorno);
        }
    }
}
