/*
 * Exposes job-level records as JSON: a paged listing filtered by term, company and expected ids, a
 * lookup by id, and create, remove and edit. Listagem splits the parameter string, reads paging
 * and defaults the page size. Outside test mode it restricts companies to EmpresaPorVisibilidade,
 * then queries through a NivelDeCargoPorTermoEEmpresa spec that projects PrioridadeNomeIdEmpresa
 * rows. Write actions determine the acting user before calling the service with the user id and
 * then the test flag.
 */
using LgAtributos;
using LgEnumeradores;
using LgEntidades;
using LgService;
using LgVModel;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LgUtilitarios;
using LgEspecificacoes;

namespace LgController
{

    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class NivelDeCargoController : LgFullController<LgModel.NivelDeCargo>
    {
        /// <summary>
        /// Hides the base Service with the concrete type; the property is null if the cast fails.
        /// </summary>
        public new NivelDeCargoService Service
        {
            get { return base.Service as NivelDeCargoService; }
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            bool testeMockado = ControllerContext == null;
            string idEsperado = string.Empty;
            string termo = string.Empty;
            string idEmpresa = string.Empty;


            var parsParams = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parsParams.TryGetValue("idEsperado", out idEsperado);
            parsParams.TryGetValue("Empresa", out idEmpresa);
            parsParams.TryGetValue("_termo", out termo);
            int pageSize, pageIndex;
            bool onlyActive;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parsParams, out pageSize, out pageIndex, out onlyActive);
            

            // 0 means no page size was given, so 10 is used.
            pageSize = pageSize == 0 ? 10 : pageSize;

            var empresas = idEmpresa.ObterIds(",");
            IEnumerable<int> idEntidades = idEsperado.ObterIds(",");

            
            // Outside test mode, requested companies not in EmpresaPorVisibilidade are dropped,
            // and none left means an empty filter; with none requested, all visible companies are
            // used.
            if (!testeMockado)
            {
                if (empresas.Any())
                {
                    var listaEmpresasVisiveis = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                    empresas = empresas.Where(emp => listaEmpresasVisiveis.Contains(emp));
                }
                else
                {
                    empresas = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                }
            }

            LgPaginacao paginacao = new LgPaginacao(pageIndex, onlyActive, pageSize);
            var spec = this.CreateSpec<NivelDeCargoPorTermoEEmpresa>();
            // No active-only flag is passed to this spec; only the paging onlyActive value goes
            // along, via LgPaginacao.
            spec.DefinaPatametros(termo, empresas.ToList(), idEntidades.ToList());
            
            var listaCargos = Service.ListSelect<PrioridadeNomeIdEmpresa>(spec, paginacao);
            return ReturnList(listaCargos, paginacao);
        }
        [HttpGet]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            var nivelDeCargo = Service.ConsultarNivelDeCargo(id, idIdioma);
            return ReturnObject(nivelDeCargo);
        }
        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Cadastro(PrioridadeNomeIdEmpresa entidade)
        {
            bool testeMockado = ControllerContext == null;
            // Declared nullable but set to 2 and reassigned through ?? 2, so .Value below always
            // has a value.
            int? idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            // A null body returns an empty NivelDeCargo without calling the service.
            return entidade == null ? ReturnObject(new LgModel.NivelDeCargo()) : ReturnObject(Service.Cadastro(entidade, idUsuarioOndeFoiExecutado.Value, testeMockado));
        }
        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Remocao(int id)
        {
            bool testeMockado = ControllerContext == null;
            int? idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            // .Value always has a value here, for the reason given in Cadastro.
            var resposta = Service.Remocao(id, idUsuarioOndeFoiExecutado.Value, testeMockado);

            return ReturnObject(resposta);
        }
        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Edicao(PrioridadeNomeIdEmpresa nivelDeCargo)
        {

            bool testeMockado = ControllerContext == null;
            int? idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            var response = Service.Editar(nivelDeCargo, idUsuarioOndeFoiExecutado.Value, testeMockado);
            return ReturnObject(response);
        }
    }
}
