/*
 * Exposes job-position (Cargo) records as JSON actions: a paged, filtered listing, a lookup by id,
 * and create, edit and delete. Listagem splits the delimited parameter string into key/value pairs
 * and reads paging from them. It narrows the requested company ids to those in
 * EmpresaPorVisibilidade, packs all filters into a CargoPorTermoEmpresaENivelSpec and hands spec
 * plus paging to the typed service. Write actions share one pattern: with a null ControllerContext
 * they run in test mode as user 2, otherwise they use the logged-in user's id, falling back to 2.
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
    public class CargoController : LgFullController<LgModel.Cargo>
    {
        /// <summary>
        /// Hides the base Service with the concrete service type; the as cast yields null if the
        /// base service is of another type, and calls through it would then throw.
        /// </summary>
        new public CargoExtracurricularService Service
        {
            get { return base.Service as CargoExtracurricularService; }
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            // A null ControllerContext means the controller was built outside an MVC request; in
            // Listagem this flag only skips the company-visibility filter below.
            bool testeMockado = ControllerContext == null;
            string idEsperado = string.Empty;
            string ativo = string.Empty;
            string termo = string.Empty;
            string idEmpresa = string.Empty;
            string idNivel = string.Empty;


            var parsParams = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parsParams.TryGetValue("idEsperado", out idEsperado);
            parsParams.TryGetValue("Empresa", out idEmpresa);
            parsParams.TryGetValue("NivelDeCargo", out idNivel);
            parsParams.TryGetValue("_termo", out termo);
            parsParams.TryGetValue("somente_ativos", out ativo);
            int pageSize, pageIndex;
            bool onlyActive;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parsParams, out pageSize, out pageIndex, out onlyActive);

            // A page size of 0 falls back to 10 rows.
            pageSize = pageSize == 0 ? 10 : pageSize;

            var empresas = idEmpresa.ObterIds(",");
            var niveis = idNivel.ObterIds(",");
            IEnumerable<int> idEntidades = idEsperado.ObterIds(",");


            bool somenteAtivos = false;
            // Any text bool.TryParse cannot read as a boolean leaves somenteAtivos false; the
            // separate onlyActive flag from the paging parameters goes to LgPaginacao instead.
            bool.TryParse(ativo, out somenteAtivos);

            if (!testeMockado)
            {
                // Requested companies are intersected with the visible ones: asking for 1,5 when 1
                // and 2 are visible keeps only 1, and if none match the filter ends empty rather
                // than widening. With no company requested, every visible company is used.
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

            var spec = this.CreateSpec<CargoPorTermoEmpresaENivelSpec>();
            // The company filter stays a lazy query until ToList here materializes it.
            spec.DefinaPatametros(termo, empresas.ToList(), niveis.ToList(), idEntidades.ToList(), somenteAtivos);

            var listaCargos = Service.ListSelect<NomeIdNivelEmpresa>(spec,paginacao);
            return ReturnList(listaCargos, paginacao);
        }

        [HttpGet]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            var cargo = Service.Consultar(id, idIdioma);
            return ReturnObject(cargo);
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Edicao(NomeIdNivelEmpresa cargo)
        {

            bool testeMockado = ControllerContext == null;
            // 2 is the user id used in test mode and when no user is logged in.
            int idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }
            // This Editar takes the test flag before the user id, the reverse of the Departamento
            // and NivelDeCargo services.
            var response = Service.Editar(cargo, testeMockado, idUsuarioOndeFoiExecutado);
            return ReturnObject(response);
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Cadastro(NomeIdNivelEmpresa cargo)
        {
            bool testeMockado = ControllerContext == null;
            int idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            // A null body returns an empty Cargo without calling the service.
            return cargo == null ? ReturnObject(new LgModel.Cargo()) : ReturnObject(Service.Cadastro(cargo, testeMockado, idUsuarioOndeFoiExecutado));
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Deletar(int idCargo)
        {
            bool testeMockado = ControllerContext == null;
            int idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            var response = Service.Deletar(idCargo, testeMockado, idUsuarioOndeFoiExecutado);

            return ReturnObject(response);
        }
    }
}
