/*
 * Exposes administrator JSON actions for specific extracurricular courses: filtered listings,
 * lookup, removal, creation, update, participant handling and spreadsheet import. The two listing
 * actions turn a single parametros string into a key/value dictionary and convert each value with
 * TryParse, so missing values fall back to defaults. They then pass a LgPaginacao to the typed
 * service and wrap the result with ReturnList. Write actions pass UsuarioLogado and a flag that is
 * true when no ControllerContext exists. Import saves the uploaded sheet, converts and saves its
 * rows, and stores a text log in TempData under a GUID that DownloadLog later serves.
 */
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;
using LgAtributos;
using LgConversor;
using LgEnumeradores;
using LgEntidades;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;
using LgImportacao;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace LgController
{
    /// <summary>
    /// Every action needs Administrador level except DownloadLog, which carries no NivelDeAcesso
    /// attribute.
    /// </summary>
    [BelongsToArea(AreaName = "INFRA", AreaType = LgEnumeradores.AreaSistemaTipo.Dados)]
    public class CursoExtracurricularEspecificoController : LgFullController<CursoExtracurricularEspecifico>
    {
        /// <summary>
        /// The as cast yields null when the base service has another type, and every call through
        /// this property would then throw NullReferenceException.
        /// </summary>
        public CursoExtracurricularEspecificoService Service => base.Service as CursoExtracurricularEspecificoService;

        /// <summary>
        /// retorna uma lista dos cursos extracurriculares de acordo com os parametros informados
        /// </summary>
        /// <param name="parametros">caracter_de_separacao_de_parametros = |,
        /// exemplo: parametros= termo|valueTermo,CurrentPage|0,ItemsPerPage|10,StartAtZero|false
        /// Lista
        /// nível de acesso: administrador
        /// termo = de acordo com o nome
        /// idCadastrante = id da pessoa que cadastrou
        /// tipo = tipo da categoria
        /// fornecedor = instituicao parceira
        /// segmentacao = tipo de segmentação (EnumTipoDeSegmentacao)
        /// CargaHoraria = curso.cargaHoraria
        /// EmDe = curso.realizadoEmDe
        /// EmAte = curso.realizadoEmAte
        /// idioma: id do idioma
        /// VMCursoExtracurricular busca e retorna os cursos extracurriculares de acordo com os filtros informados
        /// </param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            // A missing key makes TryGetValue set its out value to null, so all parsing below must
            // accept null.
            var termo = String.Empty;
            var idCadastrante = String.Empty;
            var tipo = String.Empty;
            var fornecedor = String.Empty;
            var segmentacao = String.Empty;
            var cargaHoraria = String.Empty;
            var realizadoEmDe = String.Empty;
            var realizadoEmAte = String.Empty;
            var idioma = String.Empty;
            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("termo", out termo);
            parDeParametro.TryGetValue("idCadastrante", out idCadastrante);
            parDeParametro.TryGetValue("tipo", out tipo);
            parDeParametro.TryGetValue("fornecedor", out fornecedor);
            parDeParametro.TryGetValue("segmentacao", out segmentacao);
            parDeParametro.TryGetValue("cargaHoraria", out cargaHoraria);
            parDeParametro.TryGetValue("realizadoEmDe", out realizadoEmDe);
            parDeParametro.TryGetValue("realizadoEmAte", out realizadoEmAte);
            parDeParametro.TryGetValue("idioma", out idioma);
            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            // The out call always overwrites the initial 10/0/false values, because the called
            // method must assign every out argument.
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            // A zero page size is replaced by 10, so ItemsPerPage|0 yields pages of 10 items,
            // while other values pass through unchanged.
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage; 
            // With no date filters the range runs from MinValue to MaxValue, which is no limit.
            // DateTime.TryParse assigns MinValue to its out argument when parsing fails, and this
            // applies to fim as well.
            DateTime inicio = DateTime.MinValue;
            DateTime fim = DateTime.MaxValue;
            if (!string.IsNullOrWhiteSpace(realizadoEmDe))
                DateTime.TryParse(realizadoEmDe, out inicio);
            if (!string.IsNullOrWhiteSpace(realizadoEmAte))
                DateTime.TryParse(realizadoEmAte, out fim);
            int idIdioma = 0;
            int idPessoaCadastrante = 0;
            // Int32.TryParse leaves 0 for a null or non-numeric value, so a missing idioma or
            // idCadastrante reaches the service as 0.
            Int32.TryParse(idioma, out idIdioma);
            Int32.TryParse(idCadastrante, out idPessoaCadastrante);
            // Enum.TryParse accepts a member name or a numeric string. On failure, including a
            // null input, it assigns the enum's zero value in place of the Nenhum start value.
            EnumTipoDeIniciativa filtroTipoIniciativa = EnumTipoDeIniciativa.Nenhum;
            Enum.TryParse(tipo, out filtroTipoIniciativa);
            EnumTipoDeSegmentacao filtroSegmentacao = EnumTipoDeSegmentacao.Nenhum;
            Enum.TryParse(segmentacao, out filtroSegmentacao);
            var idiomaCorrente = Service.ObtenhaIdiomaCorrente(idIdioma);
            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            // fornecedor and cargaHoraria go to the service as raw strings, unlike
            // ListagemParcial, which turns fornecedor into ids.
            var retorno = Service.Listagem(termo, idPessoaCadastrante, filtroTipoIniciativa, fornecedor, filtroSegmentacao, cargaHoraria, inicio, fim, idiomaCorrente, pagination);

            return ReturnList(retorno, pagination);
        }


        /// <summary>
        /// This uses a different filter set from Listagem: fornecedor and categoria become id
        /// sequences, and there are no tipo, segmentacao or cargaHoraria filters.
        /// </summary>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemParcial(string parametros = "")
        {
            var termo = String.Empty;
            var idCadastrante = String.Empty;
            var fornecedor = String.Empty;
            var categoria = String.Empty;
            var realizadoEmDe = String.Empty;
            var realizadoEmAte = String.Empty;
            var idioma = String.Empty;

            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("termo", out termo);
            parDeParametro.TryGetValue("idCadastrante", out idCadastrante);
            parDeParametro.TryGetValue("fornecedor", out fornecedor);
            parDeParametro.TryGetValue("categoria", out categoria);
            parDeParametro.TryGetValue("realizadoEmDe", out realizadoEmDe);
            parDeParametro.TryGetValue("realizadoEmAte", out realizadoEmAte);
            parDeParametro.TryGetValue("idioma", out idioma);

            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage;

            DateTime inicio = DateTime.MinValue;
            DateTime fim = DateTime.MaxValue;

            if (!string.IsNullOrWhiteSpace(realizadoEmDe))
                DateTime.TryParse(realizadoEmDe, out inicio);

            if (!string.IsNullOrWhiteSpace(realizadoEmAte))
                DateTime.TryParse(realizadoEmAte, out fim);

            int idIdioma = 0;
            int idPessoaCadastrante = 0;
            Int32.TryParse(idioma, out idIdioma);
            Int32.TryParse(idCadastrante, out idPessoaCadastrante);
            IEnumerable<int> idOrigensUsuario = UtilitarioDeParametros.ObterIds(fornecedor);
            IEnumerable<int> idCategorias = UtilitarioDeParametros.ObterIds(categoria);

            var idiomaCorrente = Service.ObtenhaIdiomaCorrente(idIdioma);
            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            // This overload of Service.Listagem takes the id sequences in place of the enum and
            // text filters.
            var retorno = Service.Listagem(termo, idPessoaCadastrante, idOrigensUsuario, idCategorias, inicio, fim, idiomaCorrente, pagination);

            return ReturnList(retorno, pagination);
        }

        /// <summary>
        /// retorna um curso extracurricular
        /// </summary>
        /// <param name="id">id do curso extracurricular</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id)
        {
            var retorno = Service.Consultar(id);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// Remove o curso extracurricular
        /// </summary>
        /// <param name="id">id do curso extracurricular</param>
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Remocao(int id)
        {
            var retorno = Service.Remocao(id);
            return ReturnObject(retorno);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Atualizacao(VMCursoExtracurricularCompleto entidade)
        {
            // validacaoInterna is true only when the controller has no ControllerContext, as
            // happens when the action is called directly from code rather than through an MVC
            // request.
            var validacaoInterna = this.ControllerContext == null;
            var retorno = Service.Editar(entidade, UsuarioLogado, validacaoInterna);
            return ReturnObject(retorno);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Cadastro(VMCursoExtracurricularCompleto entidade)
        {
            var validacaoInterna = this.ControllerContext == null;
            try
            {
                // A null body is not treated as an error: the reply is a new, empty
                // CursoExtracurricularEspecifico and the service is not called.
                if (entidade != null)
                {
                    var retorno = Service.Cadastro(entidade, UsuarioLogado, validacaoInterna);
                    return ReturnObject(retorno);
                }
                else
                {
                    var retorno = new CursoExtracurricularEspecifico();
                    return ReturnObject(retorno);
                }

            }
            catch (Exception e)
            {
                // Any exception comes back as normal JSON with Erro set, joining the outer and
                // inner messages with a newline; an outer message Falha with no inner exception
                // gives Falha followed by a newline.
                var retorno = new
                {
                    Erro = true,
                    Message = e.Message + "\n" + (e.InnerException?.Message ?? string.Empty)
                };
                return ReturnObject(retorno);
            }
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult CadastrarParticipantes(VMCursoExtracurricularCompleto entidade)
        {
            var validacaoInterna = this.ControllerContext == null;
            var retorno = Service.AdicionarParticipantes(entidade, UsuarioLogado, validacaoInterna);
            return ReturnObject(retorno);
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult AtualizarParticipantes(VMCursoExtracurricularCompleto entidade)
        {
            var validacaoInterna = this.ControllerContext == null;
            // This calls the same AdicionarParticipantes service method as CadastrarParticipantes.
            var retorno = Service.AdicionarParticipantes(entidade, UsuarioLogado, validacaoInterna);
            return ReturnObject(retorno);
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult ListagemParticipantes(int idCursoExtracurricularEspecifico, string termo = "", int CurrentPage = 0, int ItemsPerPage = 10, bool StartAtZero = false)
        {
            // Paging comes straight from action arguments, and ItemsPerPage of 0 is passed on
            // without the 10-item fallback used elsewhere.
            LgPaginacao pagination = new LgPaginacao(CurrentPage, StartAtZero, ItemsPerPage);
            var retorno = Service.ListagemParticipantes(idCursoExtracurricularEspecifico, termo, pagination);

            return ReturnList(retorno, pagination);
        }

        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult RemoverParticipantes(string parametros = "")
        {
            var validacaoInterna = this.ControllerContext == null;            
            var dadoParametro = string.Empty;
            // Participant ids are read from the idPortifolio key and split on commas into a list;
            // a missing key hands null to ObterIds.
            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("idPortifolio", out dadoParametro);
            var idDados = UtilitarioDeParametros.ObterIds(dadoParametro, ",").ToList();
            var retorno = Service.RemoverParticipantes(idDados, validacaoInterna);
            return ReturnObject(retorno);
        }

        /// <summary>
        /// The reply is JSON holding success and a log GUID, even on failure, because a missing
        /// file and every caught exception become log entries.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post | HttpVerbs.Get)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ImportarTreinamentos(CursoExtracurricularImportacaoModel model)
        {
            // The spreadsheet reader replaces this list through its out parameter, and that same
            // list is then handed to the converter.
            var listaErrosNaImportacao = new List<ConceitoValidacaoImportacao>();            
            try
            {
                if (model.SpreadsheetCursos != null)
                {
                    //encontrar o arquivo excel
                    var filename = Path.GetFileName(model.SpreadsheetCursos.FileName);
                    // Path.GetFileName keeps only the client file name and drops any directory
                    // part sent with it, so the file goes into the configured upload folder.
                    string arquivoFisico = Server.MapPath(Configuracoes.DiretorioUploadPlanilhaTreinamentosTecnico + filename);

                    //Criar o diretorio se não existir
                    string diretorioArquivoFisico = Server.MapPath(Configuracoes.DiretorioUploadPlanilhaTreinamentosTecnico);
                    Directory.CreateDirectory(diretorioArquivoFisico);

                    // The file must exist on disk before the reader runs, since the reader takes a
                    // physical path; an earlier upload with the same name is overwritten.
                    model.SpreadsheetCursos.SaveAs(arquivoFisico);

                    //pega os dados do excel
                    List<CursoExtracurricularImportacao> listaTreinamentos = ImportacaoCursoExtracurricular.ObterCursosExtracurricularDoArquivo(arquivoFisico, out listaErrosNaImportacao);

                    //converter os dados da planilha para cursos extracurriculares
                    var listaCursos = ConversorCursoExtracurricular.ConverterImportacaoDeCursoExtracurricular<CursoExtracurricularEspecifico>(listaTreinamentos, Service, listaErrosNaImportacao);

                    var retorno = new List<object>();
                    // Courses are saved one at a time. If one throws, courses already saved in
                    // this loop are not undone by this method and the remaining ones are skipped.
                    foreach (var adicionar in listaCursos)
                    {
                        //salvar os cursos extracurriculares
                        var adicionado = Service.CadastrarOuEditar(adicionar, UsuarioLogado);

                        retorno.Add(adicionado);
                    }
                }
                else
                {
                    listaErrosNaImportacao.Add(new ConceitoValidacaoImportacao { Conceito = String.Empty, Mensagem = "Planilha não encontrada ou danificada.", Linha = 1 });
                }
            }
            catch (ContextLgValidationException e)
            {
                listaErrosNaImportacao.Add(new ConceitoValidacaoImportacao { Conceito = String.Empty, Mensagem = e.Message, Linha = 1 });
            }
            catch (Exception e)
            {
                listaErrosNaImportacao.Add(new ConceitoValidacaoImportacao { Conceito = String.Empty, Mensagem = e.Message, Linha = 1 });
            }            

            // The log is built and stored even on success, and the reply carries only its TempData
            // key.
            var log = PreencherLog(listaErrosNaImportacao);

            var relatorio = new
            {
                success = !listaErrosNaImportacao.Any(),
                log = log
            };

            return Json(relatorio);
        }

        /// <summary>
        /// Serves the bytes stored by PreencherLog. MVC discards a TempData entry after the request
        /// that reads it, so a repeated request for the same GUID normally gets the empty result.
        /// </summary>
        [HttpGet]
        public virtual ActionResult DownloadLog(string fileGuid)
        {
            if (TempData[fileGuid] != null)
            {
                byte[] data = TempData[fileGuid] as byte[];
                // hh is the 12-hour clock, so a download at 14:05:09 gets 02-05-09 as the time
                // part of the name.
                return File(data, "text/plain", "log-importacao-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ".txt");
            }
            else
            {
                return new EmptyResult();
            }
        }

        /// <summary>
        /// Writes one line per error, or a single success line, encodes the text as UTF-8 and
        /// stores it in TempData under a new GUID. It returns the GUID so the client can call
        /// DownloadLog.
        /// </summary>
        private string PreencherLog(List<ConceitoValidacaoImportacao> listaErrosNaImportacao)
        {
            StringBuilder sb = new StringBuilder();

            byte[] byteArray;

            if (listaErrosNaImportacao.Any())
            {
                foreach (var conceitoValidacao in listaErrosNaImportacao)
                {
                    // For example, the missing-file entry becomes Linha: 1 Conceito:  Mensagem:
                    // Planilha não encontrada ou danificada., with two spaces where Conceito is
                    // empty.
                    string texto = "Linha: " + conceitoValidacao.Linha + " Conceito: " + conceitoValidacao.Conceito + " Mensagem: " + conceitoValidacao.Mensagem;

                    sb.AppendLine(texto);
                }
            }
            else
            {
                var texto = "Arquivo importado com sucesso.";
                sb.AppendLine(texto);
            }


            byteArray = Encoding.UTF8.GetBytes(sb.ToString());

            string fileGuid = Guid.NewGuid().ToString();
            TempData[fileGuid] = byteArray;
            return fileGuid;
        }
    }
}
