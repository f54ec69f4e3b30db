/*
 * Exposes department records as JSON: a tree listing, a paged listing, a lookup by id, and create,
 * remove and edit. Both listings narrow the requested companies to those visible through
 * EmpresaPorVisibilidade before building a DepartamentoPorTermoEEmpresaSpec. Listagem fetches
 * every match in one page and adds one synthetic node per company, so the result forms a
 * company-rooted hierarchy through IdPai. ListagemPaginada returns plain paged rows. Write actions
 * resolve the acting user id (2 in test mode or without a logged-in user) and pass it to the
 * service before the test flag.
 */
using LgAtributos;
using LgEnumeradores;
using LgEntidades;
using LgService;
using LgVModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LgUtilitarios;
using LgEspecificacoes;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class DepartamentoController : LgFullController<LgModel.Departamento>
    {
        /// <summary>
        /// Typed view of the base service; null if the base service is not a DepartamentoService.
        /// </summary>
        new public DepartamentoService Service
        {
            get { return base.Service as DepartamentoService; }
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

            var empresas = idEmpresa.ObterIds(",");

            IEnumerable<int> idEntidades = idEsperado.ObterIds(",");

            // Outside test mode, requested companies are kept only if visible, so a request with
            // no visible match yields an empty filter; no request means all visible companies.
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
            var spec = this.CreateSpec<DepartamentoPorTermoEEmpresaSpec>();

            // Page 0 with Int32.MaxValue rows and active-only off loads every match at once, since
            // the tree built below needs all departments of each company.
            LgPaginacao paginacao = new LgPaginacao(0, false, Int32.MaxValue);
            // Inactive departments are included here, because the last argument is false.
            spec.DefinaPatametros(termo, empresas.ToList(), idEntidades.ToList(), false);

            var listaCargos = Service.ListSelect<NomeIdEmpresaComPai>(spec, paginacao);


            // Builds one parent node per company found in the results. Its Id is the negated
            // company id so it can share the list with department rows: for company 3 the node
            // gets Id -3, Identificador "3" and the company name. GroupBy on Id then keeps the
            // first node per company, dropping duplicates when a company has several departments.
            var listaEmpresas = listaCargos.Select(departamento => new NomeIdEmpresaComPai
            {
                Id = departamento.EmpresaId * -1,
                Identificador = departamento.EmpresaId.ToString(),
                Nome = departamento.EmpresaNome,
                EmpresaId = 0,
                EmpresaNome = "(Empresa)",
                IdPai = null
            }).GroupBy(x => x.Id).Select(x => x.First()).ToList();
            // Root departments (IdPai null) are hung under their company node: a department of
            // company 3 with no parent gets IdPai -3. Departments that already have a parent keep
            // it.
            listaCargos.ForEach(departamento => departamento.IdPai = departamento.IdPai ?? departamento.EmpresaId * -1);
            // Company nodes are appended after the ForEach above; in the other order their null
            // IdPai would become 0 (EmpresaId 0 negated) and they would stop being roots.
            listaCargos.AddRange(listaEmpresas);
            
            // Returned with ReturnObject, so no paging data goes out with the tree.
            return ReturnObject(listaCargos);

        }


        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemPaginada(string parametros = "")
        {
            bool testeMockado = ControllerContext == null;
            string idEsperado = string.Empty;
            string termo = string.Empty;
            string idEmpresa = string.Empty;
            string ativo = string.Empty;


            var parsParams = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parsParams.TryGetValue("idEsperado", out idEsperado);
            parsParams.TryGetValue("Empresa", out idEmpresa);
            parsParams.TryGetValue("_termo", out termo);
            parsParams.TryGetValue("somente_ativos", out ativo);

            var empresas = idEmpresa.ObterIds(",");

            IEnumerable<int> idEntidades = idEsperado.ObterIds(",");
            int pageSize, pageIndex;
            bool onlyActive;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parsParams, out pageSize, out pageIndex, out onlyActive);

            // A page size of 0 falls back to 10.
            pageSize = pageSize == 0 ? 10 : pageSize;


            bool somenteAtivos = false;
            // Only text that bool.TryParse reads as true turns on active-only filtering.
            bool.TryParse(ativo, out somenteAtivos);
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
            var spec = this.CreateSpec<DepartamentoPorTermoEEmpresaSpec>();
            spec.DefinaPatametros(termo, empresas.ToList(),idEntidades.ToList() , somenteAtivos);

            var listaCargos = Service.ListSelect<NomeIdEmpresaComPai>(spec, paginacao);
            return ReturnList(listaCargos, paginacao);
        }

        [HttpGet]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            var departamento = Service.ConsultarDepartamento(id, idIdioma);
            // Json with AllowGet is needed because this action answers GET, which MVC's Json
            // refuses by default.
            return Json(departamento, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Cadastro(NomeIdEmpresaComPai entidade)
        {
            bool testeMockado = ControllerContext == null;
            int idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            // A null body gets an empty Departamento back and no write happens.
            if (entidade != null)
            {
                var response = Service.Cadastro(entidade,idUsuarioOndeFoiExecutado,testeMockado);
                return ReturnObject(response);
            }
            else
            {
                return ReturnObject(new LgModel.Departamento());
            }
            
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Remocao(int id)
        {
            bool testeMockado = ControllerContext == null;
            int idUsuarioOndeFoiExecutado = 2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            var resposta = Service.Remocao(id,idUsuarioOndeFoiExecutado,testeMockado);

            return ReturnObject(resposta);
        }

        [HttpPost]
        [NivelDeAcesso(LgEnumeradores.EnumNivelDeAcesso.Administrador)]
        [LgAtributos.NewtonsoftDeserialization]
        public JsonResult Edicao(NomeIdEmpresaComPai departamento)
        {

            bool testeMockado = ControllerContext == null;
            int idUsuarioOndeFoiExecutado =  2;
            if (!testeMockado)
            {
                idUsuarioOndeFoiExecutado = UsuarioLogado?.Id ?? 2;
            }

            var response = Service.Editar(departamento, idUsuarioOndeFoiExecutado, testeMockado);
            return ReturnObject(response);
        }
    }
}
