/*
 * Gives administrators a Curriculo lookup by id, registration through CurriculoService.Cadastrar,
 * and a paged listing filtered by a set of user ids. The listing takes all its inputs from one
 * delimited parameter string: the id filter under the key idEsperado, plus the paging values.
 */
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Model;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
using LgEspecificacoes;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.Web;
using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class CurriculoController : LgFullController<LgModel.Curriculo>
    {
        /// <summary>
        /// Hides the base Service behind a CurriculoService-typed view. The 'as' cast gives null
        /// instead of throwing if the types differ.
        /// </summary>
        public CurriculoService Service => base.Service as CurriculoService;

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Find receives a new Curriculo that carries only the requested Id.
            var curriculo = Service.Find(new Curriculo() { Id = id }, true);

            return ReturnObject(curriculo);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Cadastrar(Curriculo entidade)
        {
            var curriculo = Service.Cadastrar(entidade);

            return ReturnObject(curriculo);
        }

        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {

            var idUsuario = string.Empty;

            // The raw string is split into key/value pairs on the controller's default separator.
            var dicPar = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);

            dicPar.TryGetValue("idEsperado", out idUsuario);

            // The ids are split on commas, so a value such as "3,7" produces two ids.
            var listaParametroDeIds = UtilitarioDeParametros.ObterIds(idUsuario, ",");

            // These are passed as out arguments, so ObtenhaParametrosDaPaginacao always overwrites
            // these initial values; the real defaults come from that method.
            int itemsPerPage = 10, currentPage = 0;
            bool startAtZero = false;

            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(dicPar, out itemsPerPage, out currentPage, out startAtZero);

            var paginacao = new LgPaginacao(currentPage, startAtZero, itemsPerPage);

            var spec = CreateSpec<CurriculoPorIdUsuarioSpec>();
            spec.DefineParameters(listaParametroDeIds);

            var lista = Service.List(spec, paginacao);
            return ReturnList(lista, paginacao);
        }
    }
}
