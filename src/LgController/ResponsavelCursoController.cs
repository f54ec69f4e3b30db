/*
 * Imports ResponsavelCurso records from an uploaded spreadsheet and offers the outcome as a
 * downloadable text log. The import saves the upload under the configured directory and reads its
 * rows as ResponsavelDoCursoImportacao. It then converts them with the service, adds and registers
 * them, and gathers every problem in one shared error list. PreencherLog turns that list into
 * UTF-8 text, stores it in TempData under a new GUID and returns the GUID. The client must then
 * call DownloadLog with that GUID on a later request to fetch the file.
 */
using Fluent.ProcessCommunication;
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Extensions;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Conversores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao;
using LgImportacao;
using LgService;
using LgUtilitarios;
using LgVModel;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class ResponsavelCursoController : LgFullController<ResponsavelCurso>
    {
        public ResponsavelCursoService Service => base.Service as ResponsavelCursoService;
        /// <summary>
        /// Success means only that the error list ends up empty. The JSON result carries that flag
        /// and, under Log, the TempData key of the log rather than its text.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ImportarResponsaveis(ResponsavelCursoArquivo model)
        {
            var listaErrosNaImportacao = new List<ConceitoValidacaoImportacao>();
            string log;
            bool importadoComSucesso;
            try
            {
                // A missing upload is not thrown; it is recorded as a line-1 error.
                if (model.SpreadsheetResponsaveis != null)
                {
                    // Path.GetFileName keeps only the file name, dropping any directory part sent
                    // by the client.
                    var pathPlanilhaResponsaveis = Path.GetFileName(model.SpreadsheetResponsaveis.FileName);
                    var caminhoCompletoReponsaveis = Server.MapPath(Configuracoes.DiretorioUploadPlanilhaTreinamentosTecnico + pathPlanilhaResponsaveis);
                    var diretorioPlanilhaResponsaveis = Server.MapPath(Configuracoes.DiretorioUploadPlanilhaTreinamentosTecnico);
                    // CreateDirectory does nothing when the folder already exists, so it runs on
                    // every import to make sure SaveAs has a target.
                    Directory.CreateDirectory(diretorioPlanilhaResponsaveis);
                    model.SpreadsheetResponsaveis.SaveAs(caminhoCompletoReponsaveis);

                    // The shared error list is passed in so the reader can add row problems to it.
                    List<ResponsavelDoCursoImportacao> listaResponsaveisImportacao = ImportacaoResponsavelCurso.Instancia().ObterResponsaveisDoCursoDoArquivo(caminhoCompletoReponsaveis, listaErrosNaImportacao);
                    // The converter receives both the service and the same error list.
                    var listaResponsaveisCursoConvertido = ConversorResponsavelCurso.Instancia().Converta(listaResponsaveisImportacao, Service, listaErrosNaImportacao);

                    // AcrescentarNovosResponsaveis runs before Cadastrar on the same converted
                    // list. Neither call checks the error list first, so records can be saved
                    // while the response still reports failure.
                    Service.AcrescentarNovosResponsaveis(listaResponsaveisCursoConvertido);
                    Service.Cadastrar(listaResponsaveisCursoConvertido);

                }
                else
                {
                    var listaErro = new ConceitoValidacaoImportacao
                    {
                        Conceito = string.Empty,
                        Linha = 1,
                        Mensagem = "Planilha não encontrada ou danificada."
                    };
                    listaErrosNaImportacao.Add(listaErro);
                }
            }
            catch (Selsalio.Arquitetura.Validation.ContextLgValidationException ex)
            {
                ConceitoValidacaoImportacao erro = new ConceitoValidacaoImportacao();
                erro.Conceito = string.Empty;
                erro.Linha = 1;
                erro.Mensagem = ex.Message;
                listaErrosNaImportacao.Add(erro);
            }
            catch (Exception ex)
            {
                ConceitoValidacaoImportacao erro = new ConceitoValidacaoImportacao();
                erro.Conceito = string.Empty;
                erro.Linha = 1;
                erro.Mensagem = ex.Message;
                listaErrosNaImportacao.Add(erro);
            }

            // The log is built after the try, so it is produced on success, on recorded errors and
            // on caught exceptions.
            log = PreencherLog(listaErrosNaImportacao);
            importadoComSucesso = !listaErrosNaImportacao.Any();
            return Json(new { Sucesso = importadoComSucesso, Log = log });

        }

        /// <summary>
        /// Returns the bytes stored by PreencherLog as a text/plain download; an unknown or
        /// already-consumed key yields an empty response. The file name uses hh, a 12-hour clock,
        /// so 14:05:09 appears as 02-05-09.
        /// </summary>
        public virtual ActionResult DownloadLog(string fileGuid)
        {
            if (TempData[fileGuid] != null)
            {
                // Reading TempData marks the entry for removal at the end of the request, so a
                // second download with the same GUID normally finds nothing.
                byte[] data = TempData[fileGuid] as byte[];
                return File(data, "text/plain", "log-importacao-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ".txt");
            }
            else
            {
                return new EmptyResult();
            }
        }

        /// <summary>
        /// Each error becomes one line such as "Linha: 1 Conceito:  Mensagem: ..."; an empty list
        /// produces one success sentence instead. The method returns the new TempData key, not the
        /// log text.
        /// </summary>
        private string PreencherLog(List<ConceitoValidacaoImportacao> listaErrosNaImportacao)
        {
            var logErro = new StringBuilder();
            if (listaErrosNaImportacao.Any())
            {
                foreach (ConceitoValidacaoImportacao item in listaErrosNaImportacao)
                {
                    string linha = "Linha: " + item.Linha + " Conceito: " + item.Conceito + " Mensagem: " + item.Mensagem;
                    logErro.AppendLine(linha);
                }
            }
            else
            {
                var sucesso = "Arquivo importado com sucesso.";
                logErro.AppendLine(sucesso);
            }
            byte[] byteArray = Encoding.UTF8.GetBytes(logErro.ToString());
            var fileId = Guid.NewGuid().ToString();
            TempData[fileId] = byteArray;
            return fileId;
        }
    }
}
