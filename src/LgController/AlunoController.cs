/*
 * Serves an admin-only JSON listing of Aluno records. It resolves the request language and builds
 * paging. It then passes the name and user-id filters to AlunoService, and ReturnList wraps the
 * result together with the paging data.
 */
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using LgModel;

using System.Web.Mvc;
using System.Collections.Generic;
using LgService;
using LgUtilitarios;
using RetornoDeAPI = LgEntidades.RetornoDeAPI;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class AlunoController : LgFullController<Aluno>
    {
        
        /// <summary>
        /// Hides the inherited Service with a typed view. The as cast yields null when the base
        /// service is not an AlunoService.
        /// </summary>
        public new AlunoService Service 
            => base.Service as AlunoService;

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs( HttpVerbs.Get | HttpVerbs.Post )]
        public JsonResult Listagem(string nome="", List<int> idUsuario=null, int? idioma = null, int CurrentPage = 0, int ItemsPerPage = 10, bool StartAtZero = false)
        {
            Idioma idiomaPreferido = this.Service.ObtenhaIdiomaCorrente(idioma); 
            LgPaginacao paginacao = new LgPaginacao(CurrentPage, StartAtZero, ItemsPerPage);                          
            // A missing idUsuario becomes an empty list, so the service never receives null.
            idUsuario = idUsuario ?? new List<int>();
            var objetos = this.Service.Listagem(nome, idUsuario, idiomaPreferido, paginacao);
            
            return this.ReturnList(objetos, paginacao);
        }
    }
}
