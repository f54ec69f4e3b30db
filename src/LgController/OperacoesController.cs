using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;
using LgService;
using LgModel;
using System.Web.Mvc;
using LgEntidades;
using LgVModel;

namespace LgController
{
    /// <summary>
    /// Controller para execução de operações (Tarefas agendadas executadas pelo job da Selsalio)
    /// </summary>
    [AllowAnonymous]
    public class OperacoesController : LgBaseSemEntidadeControlador<OperacoesService>
    {
        /// <summary>
        /// Endpoint para solicitar a execução de uma tarefa agendada pelo Job da Selsalio
        /// </summary>
        [HttpPost]
        public JsonResult Execute(ParametrosDeExecucaoOperacao parametros)
        {
            // The class carries AllowAnonymous, so this action and every other one here can be
            // called without an authenticated user.
            return Json(Service.Execute(parametros));
        }

        /// <summary>
        /// Retorna o status de execução da tarefa agendada do Job da Selsalio
        /// </summary>
        public JsonResult Status(ParametrosDeStatusOperacao parametros)
        {
            return Json(Service.Status(parametros));
        }

        /// <summary>
        /// Envia um ping para confirmar que tenho comunicação com o site
        /// </summary>
        public JsonResult Ping(ParametrosDeStatusOperacao parametros)
        {
            // Never touches the service or its parameter; returning true only shows that the site
            // answered.
            return Json(true);
        }

        /// <summary>
        /// Lista tarefas existentes no job
        /// </summary>
        public JsonResult ListagemTarefas(int tipoOperacao = 99, int tipoConteudo = 0, int estadoOperacao = 0, int itemsPerPage = 10, bool startAtZero = false, int currentPage = 1)
        {
            // Defaults differ from the other listings: the first request uses currentPage 1 with
            // startAtZero false.
            var pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var retorno = Service.Listagem(tipoOperacao, tipoConteudo, estadoOperacao, pagination);
            // RetornoDeAPI wraps the result together with the pagination used to fetch it.
            return Json(new RetornoDeAPI(retorno, pagination));
        }
    }
}
