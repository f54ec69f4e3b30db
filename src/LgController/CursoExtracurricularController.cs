/*
 * Gives administrators an autocomplete over CursoExtracurricular and a lookup by id; both delegate
 * to CursoExtracurricularService and return JSON. Unlike the CategoriaUnica autocomplete, this one
 * builds its LgPaginacao with the second argument set to true.
 */
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Model;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
using LgEspecificacoes;
using LgService;
using LgUtilitarios;
using LgVModel;
using Microsoft.IdentityModel.Tokens;
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.Web;
using System.Web.Mvc;
using LgModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class CursoExtracurricularController : LgFullController<LgModel.CursoExtracurricular>
    {
        public CursoExtracurricularService Service => base.Service as CursoExtracurricularService;

        #region AutoComplete

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemAutoComplete(string query = "")
        {
            // The page size is 5 when ControllerContext is null and 20 within a request.
            var count = ControllerContext == null ? 5 : 20;
            // This value goes where CategoriaUnicaController passes false as the second
            // LgPaginacao argument.
            var mostrarQuantidade = true;

            var paginacao = new LgPaginacao(0, mostrarQuantidade, count);
            var lista = Service.ListagemAutoComplete(query, paginacao);

            return ReturnObject(lista);
        }

        #endregion

        #region CRUD

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            // Id 0 is not special-cased here as it is in CursoCategoriaController; every id goes
            // straight to Find.
            var curso = Service.Find(id);

            return ReturnObject(curso);
        }

        #endregion
    }
}
