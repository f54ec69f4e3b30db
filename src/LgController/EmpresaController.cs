/*
 * Handles company listing and lookup for the Administrador access level. Listagem unpacks one
 * parameter string into an id filter, a search term and paging values. When it runs under MVC, it
 * narrows the ids to the companies in EmpresaPorVisibilidade, then hands them to an
 * EmpresaPorTermoSpec so the service returns NomeId rows. Consulta passes an id and an optional
 * language id to ConsultarEmpresa.
 */
using Selsalio.Arquitetura.Attributes;
using LgAtributos;
using LgEnumeradores;
using LgModel;
using LgService;
using System.Linq;
using System.Web.Mvc;
using LgEspecificacoes;
using LgEntidades;
using System;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class EmpresaController : LgFullController<LgModel.Empresa>
    {
        
        public EmpresaService Service => base.Service as EmpresaService;

        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            // True only when ControllerContext is null, as when the controller is built outside
            // the MVC pipeline; in that case the visibility filter below is skipped.
            bool eGet = this.ControllerContext == null;
            var idEsperado = string.Empty;
            var termo = string.Empty;
            var listaIdsParametros = LgUtilitarios.UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            listaIdsParametros.TryGetValue("idEsperado", out idEsperado);
            listaIdsParametros.TryGetValue("_termo", out termo);
            int itens = 10;
            int pagina = 0;
            var comecaPeloZero = false; 
            // The out parameters overwrite the defaults set above, and a page size of 0 is then
            // replaced by 10.
            LgUtilitarios.UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(listaIdsParametros, out itens, out pagina, out comecaPeloZero );
            itens = itens == 0 ? 10 : itens;
            var ids = LgUtilitarios.UtilitarioDeParametros.ObterIds(idEsperado, ",");

            if (!eGet)
            {
                if (ids.Any())
                {
                    // Example: idEsperado "3,7" with visible companies 7 and 9 leaves ids {7}.
                    // With no idEsperado, the else branch uses all visible ids, here 7 and 9.
                    var listaEmpresasVisiveis = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                    ids = ids.Where(emp => listaEmpresasVisiveis.Contains(emp));
                }
                else
                {
                    ids = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                }
                    
            }
            LgPaginacao paginacao = new LgPaginacao(pagina, comecaPeloZero, itens);
            var spec = base.CreateSpec<EmpresaPorTermoSpec>();
            spec.DefinaPatametros(termo, ids.ToList(), true);
            var listite = this.Service.ListSelect<LgVModel.NomeId>(spec, paginacao);
            return this.ReturnList(listite, paginacao);
        }


        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            var retorno = Service.ConsultarEmpresa(id, idIdioma);
            return this.ReturnObject(retorno); 
        }
    }
}
