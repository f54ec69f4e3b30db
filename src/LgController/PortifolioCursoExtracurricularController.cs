/*
 * Provides Administrador-level endpoints for PortifolioCursoExtracurricular. Listagem builds an
 * LgPaginacao and a filter spec from request values and returns one page from the service.
 * Consulta, Remocao, Atualizacao and Cadastro each make one service call and return its result
 * through ReturnObject. AtualizacaoDeDados updates partial data one student at a time.
 */
using LgEntidades;
using LgEnumeradores;
using LgAtributos;
using LgModel;
using LgService;
using System.Web.Mvc;
using System;
using Selsalio.Arquitetura.Attributes;
using LgEspecificacoes;

namespace LgController {
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
	public class PortifolioCursoExtracurricularController : LgFullController<LgModel.PortifolioCursoExtracurricular> {

        public PortifolioCursoExtracurricularService Service => base.Service as PortifolioCursoExtracurricularService;

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult Listagem(int idCursoExtracurricular, int idInstituicaoExtracurricular,EnumCursoExtracurricularStatus status = EnumCursoExtracurricularStatus.Nenhum, DateTime? dataInicial = null, DateTime? dataFinal = null, int CurrentPage = 0, int ItemsPerPage = 10, bool StartAtZero = false)
        {
            // The defaults give page 0, not counted from zero, with 10 items per page. The same
            // paginacao object goes to both List and ReturnList, so the reply describes the page
            // that was fetched.
            LgPaginacao paginacao = new LgPaginacao(CurrentPage, StartAtZero, ItemsPerPage);
            PortifolioCursoExtracurricularPorTermoSpec spec = base.CreateSpec<PortifolioCursoExtracurricularPorTermoSpec>();
            // A status of Nenhum and null dates are passed to the spec as given; the spec decides
            // how they narrow the search.
            spec.DefineParameters(idCursoExtracurricular, idInstituicaoExtracurricular,status, dataInicial, dataFinal);
            var listItem = Service.List(spec, paginacao);
            return this.ReturnList(listItem, paginacao);
        }
        
		[AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id) {
            // Find receives a new entity whose only set field is the Id, which serves as the
            // lookup key.
            object vm = this.Service.Find(new PortifolioCursoExtracurricular() { Id = id }, true);
            return this.ReturnObject(vm);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Remocao(int id)
        {
            object vm = this.Service.Remover(id);
            return this.ReturnObject(vm);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Atualizacao(PortifolioCursoExtracurricular entidade) {
            object vm = this.Service.Editar(entidade);
            return this.ReturnObject(vm);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult AtualizacaoDeDados(VMAlunoPortifolioDadosParciaisParticipantes entidade)
        {
            var retornoList = new System.Collections.Generic.List<VMAlunoPortifolioDadosParciais>();
            // Alunos must not be null, and an empty list gives an empty JSON array. Each student
            // goes to AtualizarDadosParciais separately, and the results keep the input order.
            foreach (var aluno in entidade.Alunos)
            {
                var retorno = this.Service.AtualizarDadosParciais(aluno);
                retornoList.Add(retorno);
            }
            // Unlike the other actions, this list goes out through plain Json with AllowGet rather
            // than through ReturnObject.
            return Json(retornoList, JsonRequestBehavior.AllowGet);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Cadastro(PortifolioCursoExtracurricular entidade) {
            object vm = this.Service.Add(entidade);
            return this.ReturnObject(vm);
        }
	}
}
