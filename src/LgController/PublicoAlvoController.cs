/*
 * Serves the administrative JSON endpoints for target audiences: listing, lookup, activation,
 * removal, editing, creation, spreadsheet import of rules and users, and download of the import
 * log. Most actions take the acting user id, falling back to the LgCore system user. They convert
 * screen data through ConversorPublicoAlvo, delegate persistence to PublicoAlvoService, and turn
 * exceptions into Success/Message or Sucesso/Mensagem objects instead of HTTP errors.
 * CadastroPublicoAlvoDoConteudo runs a fixed sequence: a visibility update, a mandatory-flag
 * adjustment, then the restricted, indicated and auto-enrolment audiences. The restricted
 * audience's id becomes IdPai of any newly created indicated or auto-enrolment audience. Import
 * actions store their log bytes in TempData under a new GUID, and DownloadLog reads them back.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.infra.GeradorDeExcecao;
using LgAtributos;
using LgConversor;
using LgEnumeradores;
using LgEspecificacoes;
using LgImportacao;
using selsalio.infraestrutura.Excecoes;
using LgModel;
using LgService;
using LgStatic;
using LgUtilitarios;
using LgVModel;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Attributes;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using System.IO;
using System.Text;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class PublicoAlvoController : LgFullController<PublicoAlvo>
    {
        /// <summary>
        /// Re-exposes the inherited Service as PublicoAlvoService so the audience-specific methods
        /// can be called; because of the as cast it yields null if the base holds a service of
        /// another type.
        /// </summary>
        public new PublicoAlvoService Service
        {
            get
            {
                return base.Service as PublicoAlvoService;
            }
        }

        /// <summary>
        /// True when no ControllerContext is attached, as when the controller is constructed
        /// directly instead of by the MVC pipeline; it is forwarded to the service calls and
        /// suppresses the audit in AtualizarPublicoAlvoPorId.
        /// </summary>
        public bool TesteMockado
        {
            get
            {
                return (this.ControllerContext == null);
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult Listagem(bool exibir_inativos = false, bool com_regras = false, bool sem_regras = false, string _termo = "")
        {
            var spec = this.CreateSpec<PublicoAlvoTermoSpec>();
            // The four query-string values go to the spec unchanged; the spec's name is used as it
            // stands.
            spec.DefinaPatametros(exibir_inativos, com_regras, sem_regras, _termo);

            // Results are projected to PublicoAlvoSimplificado; all three list calls in this
            // controller pass int.MaxValue in the same LgPagination construction.
            var o = Service.ListSelect<PublicoAlvoSimplificado>(spec, new LgPagination(0, true, int.MaxValue));
            return this.ReturnObject(o);
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult ListagemNomeId()
        {
            var spec = this.CreateSpec<PublicoAlvoTermoPorNomeIdSpec>();

            // Same unfiltered spec call as Listagem, but each item is projected to NomeIdComPai.
            var o = Service.ListSelect<NomeIdComPai>(spec, new LgPagination(0, true, int.MaxValue));
            return this.ReturnObject(o);
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult Consulta(int id)
        {
            PublicoAlvoSimplificadoComRegras o;
            // Id 0 stands for a new audience: no lookup is made and an empty PublicoAlvoDaTela is
            // returned for the form.
            if (id != 0)
            {
                o = Service.Consulta(id);
                // For trails every mandatory flag on the loaded rules is cleared before
                // conversion, so the screen model never carries a trail rule marked mandatory.
                if (o.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                {
                    foreach (var regra in o.Regras.Where(reg => reg.Mandatorio))
                    {
                        regra.Mandatorio = false;
                    }
                }
                return this.ReturnObject(ConversorPublicoAlvo.ConverterPublicoAlvo(o));
            }
            {
                return this.ReturnObject(new PublicoAlvoDaTela());
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult ConsultarDadosGerais(int id)
        {
            // Same id 0 shortcut as Consulta, but the lookup uses general data only, without the
            // trail-specific clearing of mandatory flags.
            if (id != 0)
            {
                var o = Service.ConsultarDadosGerais(id);
                return this.ReturnObject(ConversorPublicoAlvo.ConverterPublicoAlvo(o));
            }
            {
                return this.ReturnObject(new PublicoAlvoDaTela());
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult Remocao(int id)
        {
            try
            {
                var resultado = this.Service.Remocao(id);
                return this.ReturnObject(resultado);
            }
            catch (Exception exp)
            {
                // Failures are published through the exception manager, and the text it returns is
                // appended to the fixed prefix in the response.
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult RemocaoPorConteudo(int idConteudo, string tipoConteudo)
        {
            var tipo = EnumTipoConteudoParaOperacao.Nenhum;

            // The parse result is ignored, so an unrecognized string does not stop the request;
            // tipo then holds the value TryParse left in it. Numeric strings parse as well.
            Enum.TryParse<EnumTipoConteudoParaOperacao>(tipoConteudo, out tipo);

            try
            {
                this.Service.RemocaoPorConteudo(idConteudo, tipo);

                return this.ReturnObject(new { Sucesso = true, Mensagem = "Excluído com sucesso." });
            }
            catch (ContextLgValidationException exp)
            {
                // Validation failures return Mensagem as a sequence of globalized messages, other
                // failures return a single string, and this action uses the keys Sucesso/Mensagem
                // instead of Success/Message, so callers must handle both shapes.
                return this.ReturnObject(new { Sucesso = false, Mensagem = exp.Inconsistencies.Select(inconsistency => inconsistency.GlobalizedMessage) });
            }
            catch (Exception exp)
            {
                return this.ReturnObject(new { Sucesso = false, Mensagem = exp.Message });
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult Ativar(int id)
        {
            try
            {
                // Falls back to the LgCore system user id when UsuarioLogado is null or does not
                // implement IEntidadeBase.
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;

                var publico = Service.ConsultarDadosGerais(id);
                // Only Ativo changes on the loaded general data before it is saved again.
                publico.Ativo = true;

                // The three false flags sit where Atualizacao passes true, AtualizarRegras and the
                // user's visibility confirmation.
                var resultado = this.Service.Editar(publico, false, false, false, idUsuario, TesteMockado);
                return ReturnObject(resultado);
            }
            catch (ComunicacaoRotinaException exp)
            {
                // Routine communication errors return their own message without being published;
                // every other exception goes through the exception manager.
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult Inativar(int id)
        {
            try
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;

                var publico = Service.ConsultarDadosGerais(id);
                // Same flow as Ativar, with Ativo set to false.
                publico.Ativo = false;

                var resultado = this.Service.Editar(publico, false, false, false, idUsuario, TesteMockado);
                return ReturnObject(resultado);
            }
            catch (ComunicacaoRotinaException exp)
            {
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [AcceptVerbs(HttpVerbs.Get)]
        public JsonResult DeletarRegistro(int id)
        {
            try
            {
                // The service result is returned unchanged; only exceptions are turned into the
                // Success/Message shape here.
                var resultado = this.Service.DeletarRegistro(id);
                return this.ReturnObject(resultado);
            }
            catch (ComunicacaoRotinaException exp)
            {
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [HttpPost]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Atualizacao(PublicoAlvoDaTela entidade)
        {
            try
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                // Computed the same way as the TesteMockado property.
                var testeMockado = (this.ControllerContext == null);

                // The screen model is converted to the rules-bearing model first; its
                // AtualizarRegras and UsuarioConfirmouManterVisibilidade flags are forwarded to
                // Editar.
                PublicoAlvoSimplificadoComRegras publicoAlvoComRegras = ConversorPublicoAlvo.ConverterJson(entidade);
                var resultado = Service.Editar(publicoAlvoComRegras, true, entidade.AtualizarRegras, entidade.UsuarioConfirmouManterVisibilidade, idUsuario, testeMockado);
                return this.ReturnObject(resultado);
            }
            catch (ComunicacaoRotinaException exp)
            {
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [AcceptVerbs(HttpVerbs.Get)]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Cadastro(PublicoAlvoDaTela entidade)
        {
            try
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                var testeMockado = (this.ControllerContext == null);

                PublicoAlvoSimplificadoComRegras publicoAlvoComRegras = ConversorPublicoAlvo.ConverterJson(entidade);
                // Unlike the content flow below, this creates the audience directly from the
                // converted screen model, without the restricted, indicated or auto-enrolment
                // handling.
                var resultado = Service.Cadastro(publicoAlvoComRegras, true, idUsuario, testeMockado);

                return this.ReturnObject(resultado);
            }
            catch (ComunicacaoRotinaException exp)
            {
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (ContextLgValidationException exp)
            {
                // Validation errors return exp.Message as one string, unlike RemocaoPorConteudo,
                // which lists the individual inconsistencies.
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [AcceptVerbs(HttpVerbs.Get)]
        [NewtonsoftDeserialization]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult CadastroPublicoAlvoDoConteudo(PublicoAlvoDaTela entidade)
        {
            try
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                var testeMockado = (this.ControllerContext == null);

                var spec = this.CreateSpec<PublicoAlvoPorConteudoSpec>().DefinaPatametros(entidade.ConteudoId, entidade.TipoDeConteudo);
                // Snapshot of every audience already attached to this content, taken before
                // anything changes; each handler below searches it by Tipo to choose between
                // creating and editing.
                var listaDePublicosDoConteudo = this.Service.List(spec, new LgPagination(0, true, int.MaxValue));

                var publicoAlvoComRegras = ConversorPublicoAlvo.ConverterJson(entidade);
                // Filled by reference in the next call and consumed by
                // ExecutaAposProcessamentoPublicoAlvo at the end of the sequence.
                string idsAlterados = string.Empty;

                // The visibility update always runs as the LgCore user, not as the logged-in user.
                Service.AtualizarVisibilidadeDoConteudo(entidade.ConteudoId, entidade.TipoDeConteudo, entidade.Visibilidade, ref idsAlterados, (int)EnumUsuarioEsoterico.LgCore, false);

                // Must run before the indicated and auto-enrolment handlers, because they select
                // rules by Mandatorio and InscricaoAutomatica.
                TratamentoObrigatoriedadeDeAcordoComAVisibilidade(entidade, publicoAlvoComRegras);

                // For public content the confirmation is forced off before it reaches the edits
                // made by the three handlers.
                if (entidade.Visibilidade == EnumVisibilidade.Publico)
                {
                    entidade.UsuarioConfirmouManterVisibilidade = false;
                }

                // Runs first because the audience it returns supplies Id, ConteudoId,
                // TipoDeConteudo and Ativo to any indicated or auto-enrolment audience created
                // next.
                var publicoAlvoDoConteudo = TratamentoRestritoPara(entidade, listaDePublicosDoConteudo, publicoAlvoComRegras, entidade.UsuarioConfirmouManterVisibilidade, testeMockado);
                TratamentoDoIndicadoPara(listaDePublicosDoConteudo, publicoAlvoComRegras, publicoAlvoDoConteudo, entidade.UsuarioConfirmouManterVisibilidade, testeMockado);
                TratamentoDaInscricaoAutomatica(listaDePublicosDoConteudo, publicoAlvoComRegras, publicoAlvoDoConteudo, entidade.UsuarioConfirmouManterVisibilidade, testeMockado);
                // Follow-up work starts only after all three audiences are saved; the ids
                // collected by the visibility update are processed last.
                Service.ExecuteTarefasAssincronas(publicoAlvoDoConteudo, 0);
                Service.AtualizarRegistroIntegracaoW3AcervoPDI(entidade.ConteudoId, entidade.TipoDeConteudo);
                Service.ExecutaAposProcessamentoPublicoAlvo(idsAlterados);

                // The response carries the restricted audience, not the indicated or
                // auto-enrolment ones.
                return this.ReturnObject(publicoAlvoDoConteudo);
            }
            catch (ContextLgValidationException exp)
            {
                // Validation and routine communication errors return their message unpublished;
                // only the generic catch publishes the exception.
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (ComunicacaoRotinaException exp)
            {
                return this.ReturnObject(new { Success = false, Message = exp.Message });
            }
            catch (Exception exp)
            {
                var msg = GerenciadorDeExcecoes.ObtenhaInstancia().Publique(exp);
                return this.ReturnObject(new { Success = false, Message = "Contate o administrador. " + msg });
            }
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ImportarRegras(PublicoAlvoImportacao model)
        {
            string diretorio = null;
            // Collects every import problem; an empty list at the end means success.
            var listErrors = new List<ConceitoValidacaoImportacao>();

            try
            {
                if (model.SpreadsheetConfig != null)
                {
                    // GetFileName keeps only the last segment of the client-supplied name, and the
                    // upload is saved with that name under the configured folder mapped to a
                    // server path.
                    var filename = Path.GetFileName(model.SpreadsheetConfig.FileName);
                    diretorio = this.Server.MapPath(Configuracoes.DiretorioUploadPlanilhaRegraPublico + filename);
                    model.SpreadsheetConfig.SaveAs(diretorio);

                    var spec = this.CreateSpec<PublicoAlvoComRegrasSpec>().DefinaPatametros(model.IdPublicoAlvo);

                    // The spec is enumerated directly and its first element is cast with as, so a
                    // missing audience or another element type gives null to the converter.
                    var publicoAlvoComRegras = spec.FirstOrDefault() as PublicoAlvoSimplificadoComRegras;

                    // The out parameter replaces the initial list, so the errors from reading the
                    // file are the ones passed to the converter and logged later.
                    var regras = ImportacaoPublicoAlvo.ObterRegrasDoArquivo(diretorio, out listErrors);
                    var publicoAlvoComRegrasImportados = ConversorPublicoAlvo.ConverterImportacaoDeRegras(publicoAlvoComRegras, regras, listErrors);

                    var sucesso = (bool)this.Service.Editar(publicoAlvoComRegrasImportados, true, true, false, (int)EnumUsuarioEsoterico.LgCore, false);
                }
                else
                {
                    var erro = new ConceitoValidacaoImportacao
                    {
                        Conceito = string.Empty,
                        Linha = 1,
                        Mensagem = Service.ObtenhaResource("planilhaNaoEncontradaOuDanificada")
                    };
                    listErrors.Add(erro);
                }
            }
            catch (ContextLgValidationException exp)
            {
                var erro = new ConceitoValidacaoImportacao
                {
                    Conceito = string.Empty,
                    Linha = 1,
                    Mensagem = exp.Message
                };

                listErrors.Add(erro);
            }
            catch (Exception exp)
            {
                var erro = new ConceitoValidacaoImportacao
                {
                    Conceito = string.Empty,
                    Linha = 1,
                    Mensagem = exp.Message
                };

                listErrors.Add(erro);
            }

            // The log is written whether or not errors exist, so the client can always fetch a
            // file through DownloadLog with this GUID.
            var fileGuid = PreencherLog(listErrors, "Regra");

            // Success is true only when the list is empty.
            return Json(new { Success = !listErrors.Any(), FileGuid = fileGuid });          
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ImportarUsuarios(PublicoAlvoImportacao model)
        {
            string diretorio = null;
            var listErrors = new List<ConceitoValidacaoImportacao>();

            try
            {
                // Same flow as ImportarRegras, but it reads the exceptions sheet into users, and
                // the converter also receives the service.
                if (model.SpreadsheetExcecoes != null)
                {
                    var filename = Path.GetFileName(model.SpreadsheetExcecoes.FileName);
                    diretorio = this.Server.MapPath(Configuracoes.DiretorioUploadPlanilhaRegraPublico + filename);
                    model.SpreadsheetExcecoes.SaveAs(diretorio);

                    var spec = this.CreateSpec<PublicoAlvoComRegrasSpec>().DefinaPatametros(model.IdPublicoAlvo);

                    var publicoAlvoComRegras = spec.FirstOrDefault() as PublicoAlvoSimplificadoComRegras;

                    var usuarios = ImportacaoPublicoAlvo.ObterUsuarioDoArquivo(diretorio, out listErrors);
                    // Errors from ObterUsuarioDoArquivo are passed on to the converter in this
                    // list, as in the rules import.
                    var publicoAlvoComRegrasImportados = ConversorPublicoAlvo.ConverterImportacaoDeUsuariosEspecificos(publicoAlvoComRegras, usuarios, listErrors, Service);

                    var sucesso = (bool)this.Service.Editar(publicoAlvoComRegrasImportados, true, true, false, (int)EnumUsuarioEsoterico.LgCore, false);
                }
                else
                {
                    var erro = new ConceitoValidacaoImportacao
                    {
                        Conceito = string.Empty,
                        Linha = 1,
                        Mensagem = Service.ObtenhaResource("planilhaNaoEncontradaOuDanificada")
                    };
                    listErrors.Add(erro);
                }
            }
            catch (ContextLgValidationException exp)
            {
                var erro = new ConceitoValidacaoImportacao
                {
                    Conceito = string.Empty,
                    Linha = 1,
                    Mensagem = exp.Message
                };

                listErrors.Add(erro);
            }
            catch (Exception exp)
            {
                var erro = new ConceitoValidacaoImportacao
                {
                    Conceito = string.Empty,
                    Linha = 1,
                    Mensagem = exp.Message
                };

                listErrors.Add(erro);
            }

            // The "Usuario" tag selects the users success message when no errors were recorded.
            var fileGuid = PreencherLog(listErrors, "Usuario");

            return Json(new { Success = !listErrors.Any(), FileGuid = fileGuid });
        }

        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        [HttpGet]
        public JsonResult AtualizarPublicosAlvosDoConteudo(int idConteudo, string tipoConteudo)
        {
            try
            {
                var tipo = EnumTipoConteudoParaOperacao.Nenhum;

                // As in RemocaoPorConteudo, a failed parse does not stop the call; tipo keeps
                // whatever TryParse left in it.
                Enum.TryParse<EnumTipoConteudoParaOperacao>(tipoConteudo, out tipo);

                // Any exception's plain message is returned without being published.
                Service.AtualizarUsuariosDoPublicoAlvo(idConteudo, tipo, false);

                return Json(new { Success = true, Message = Service.ObtenhaResource("usuariosAtualizadosComSucesso") });
            }
            catch (Exception exp)
            {
                return Json(new { Success = false, Message = exp.Message });
            }
        }

        [AcceptVerbs(HttpVerbs.Get)]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult AtualizarPublicoAlvoPorId(int id, bool manterVisibilidade = false)
        {
            try
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                // Only Id is filled in before this stub goes to Service.Atualizar.
                var publico = new PublicoAlvoSimplificadoComRegras() { Id = id };

                var resultado = Service.Atualizar(publico, true, false, manterVisibilidade, idUsuario, TesteMockado);

                // The audit entry is written only when the visibility was kept and the controller
                // runs inside a real request.
                if (manterVisibilidade && !TesteMockado)
                {
                    Auditoria.RegistrarAuditoria(ModuloSistema.Publicos, TipoConteudoAuditado.RegraPublicoAlvo, id, AcoesAuditoria.Alterar, idUsuario, "");
                }

                return Json(new { Success = true, Message = Service.ObtenhaResource("publicoAlvoAtualizadosComSucesso") });
            }
            catch (Exception exp)
            {
                return Json(new { Success = false, Message = exp.Message });
            }
        }

        [HttpGet]
        public virtual ActionResult DownloadLog(string fileGuid, string tipoImportacao)
        {
            // Reads the bytes stored by PreencherLog; reading a TempData entry marks it for
            // removal at the end of the request, so a later request with the same GUID normally
            // gets EmptyResult.
            if (TempData[fileGuid] != null)
            {
                byte[] arquivo = TempData[fileGuid] as byte[];
                // The name combines the import type and the current local time; for example,
                // "Regra" at 15:04:05 gives log-importacao-Regra-…-03-04-05.txt, because hh is a
                // 12-hour clock.
                return File(arquivo, "text/plain", "log-importacao-" + tipoImportacao + "-" + System.DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ".txt");
            }
            else
            {
                return new EmptyResult();
            }
        }

        #region Metodos Privados

        /// <summary>
        /// Builds the text log of an import and stores it as UTF-8 bytes in TempData under a new
        /// GUID, which it returns for DownloadLog.
        /// </summary>
        private string PreencherLog(List<ConceitoValidacaoImportacao> listaErrosNaImportacao, string tipoImportacao)
        {
            var builder = new StringBuilder();

            if (listaErrosNaImportacao.Any())
            {
                // The three labels are localized once and reused for every error line.
                string linha = Service.ObtenhaResource("linha");
                string conceito = Service.ObtenhaResource("conceito");
                string mensagem = Service.ObtenhaResource("mensagem");

                foreach (var erroInformacao in listaErrosNaImportacao)
                {
                    // For example, an error with Linha 3, empty Conceito and Mensagem "m" becomes
                    // "<linha>: 3 <conceito>:  <mensagem>: m", with a double space where the
                    // concept is empty.
                    var erroMsg = linha + ": " + erroInformacao.Linha + " " + conceito + ": " + erroInformacao.Conceito + " " + mensagem + ": " + erroInformacao.Mensagem;
                    builder.AppendLine(erroMsg);
                }
            }
            else
            {
                string message = string.Empty;

                // A type other than "Usuario" or "Regra" leaves the message empty, so the log
                // holds only a blank line.
                switch (tipoImportacao)
                {
                    case "Usuario":
                        message = Service.ObtenhaResource("usuariosImportadosComSucesso");
                        break;

                    case "Regra":
                        message = Service.ObtenhaResource("regrasImportadasComSucesso");
                        break;
                }

                builder.AppendLine(message);
            }

            var data = Encoding.UTF8.GetBytes(builder.ToString());

            var fileGuid = Guid.NewGuid().ToString();
            // The GUID key ties this log to one later download request.
            this.TempData[fileGuid] = data;
            return fileGuid;
        }

        /// <summary>
        /// Returns new RegraDePublicoAlvo objects built by the copy constructor, so the returned
        /// list does not share rule instances with the source; a null filter copies all rules.
        /// </summary>
        private List<RegraDePublicoAlvo> ObterRegrasEmNovaInstancia(PublicoAlvoSimplificadoComRegras publicoAlvoComRegras, Func<RegraDePublicoAlvo, bool> clausulaWhere)
        {
            List<RegraDePublicoAlvo> regrasEmNovaInstancia = new List<RegraDePublicoAlvo>();

            if (clausulaWhere != null)
            {
                regrasEmNovaInstancia = publicoAlvoComRegras.Regras.Where(clausulaWhere).Select(regra => new RegraDePublicoAlvo(regra)).ToList();
            }
            else
            {
                regrasEmNovaInstancia = publicoAlvoComRegras.Regras.Select(regra => new RegraDePublicoAlvo(regra)).ToList();
            }

            return regrasEmNovaInstancia;
        }

        /// <summary>
        /// Builds a fresh save model whose identity fields come from the stored audience and whose
        /// rules and visibility come from the screen data.
        /// </summary>
        private PublicoAlvoSimplificadoComRegras ObterPublicoAlvoComAtualizacoes(PublicoAlvo publicoAlvo, PublicoAlvoSimplificadoComRegras publicoAlvoComRegras, Func<RegraDePublicoAlvo, bool> clausulaWhereDasRegras)
        {
            PublicoAlvoSimplificadoComRegras publicoAlvoComRegrasAtualizado = new PublicoAlvoSimplificadoComRegras();

            publicoAlvoComRegrasAtualizado.Id = publicoAlvo.Id;
            publicoAlvoComRegrasAtualizado.Ativo = publicoAlvo.Ativo;
            publicoAlvoComRegrasAtualizado.ConteudoId = publicoAlvo.ConteudoId;
            publicoAlvoComRegrasAtualizado.HierarquiaInterna = publicoAlvo.Hierarquia;
            publicoAlvoComRegrasAtualizado.IdentificadorCliente = publicoAlvo.IdentificadorCliente;
            publicoAlvoComRegrasAtualizado.IdPai = publicoAlvo.IdPai;
            // PossuiRegras uses the same filter as the copied rules; for example, three rules with
            // one InscricaoAutomatica give PossuiRegras true and one copied rule under the
            // auto-enrolment filter.
            publicoAlvoComRegrasAtualizado.PossuiRegras = clausulaWhereDasRegras != null ? publicoAlvoComRegras.Regras.Any(clausulaWhereDasRegras) : publicoAlvoComRegras.Regras.Any();
            publicoAlvoComRegrasAtualizado.Regras = ObterRegrasEmNovaInstancia(publicoAlvoComRegras, clausulaWhereDasRegras);
            publicoAlvoComRegrasAtualizado.Tipo = publicoAlvo.Tipo;
            publicoAlvoComRegrasAtualizado.TipoDeConteudo = publicoAlvo.TipoDeConteudo;
            // Visibility is the only non-rule value taken from the screen model.
            publicoAlvoComRegrasAtualizado.Visibilidade = publicoAlvoComRegras.Visibilidade;

            return publicoAlvoComRegrasAtualizado;
        }

        /// <summary>
        /// Sets each rule's Mandatorio from the content type when the visibility is public, then
        /// forces auto-enrolment rules of trails to mandatory.
        /// </summary>
        private void TratamentoObrigatoriedadeDeAcordoComAVisibilidade(PublicoAlvoDaTela entidade, PublicoAlvoSimplificadoComRegras publicoAlvoComRegras)
        {
            // Non-public visibility leaves the rules' Mandatorio flags as they came from the
            // screen.
            if (entidade.Visibilidade == EnumVisibilidade.Publico)
            {
                var mandatorio = true;

                // These content types make public rules non-mandatory; any other type makes them
                // all mandatory. For example, public CursoOnline rules all become mandatory, while
                // public Faq rules all become optional.
                if (entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Avaliacao ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Faq ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.ForumSubtema ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Nenhum ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Pesquisa ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Premio ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.PublicoAlvo ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas ||
                    entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Destaque)
                {
                    mandatorio = false;
                }
                
                foreach (var regra in publicoAlvoComRegras.Regras)
                {
                    regra.Mandatorio = mandatorio;
                }
            }

            // Runs after the public branch, so a public trail first has every rule set to
            // non-mandatory, and then its auto-enrolment rules are set back to mandatory.
            if (entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
            {
                if (publicoAlvoComRegras.Regras.Any(regra => regra.InscricaoAutomatica))
                {
                    foreach (var regra in publicoAlvoComRegras.Regras.Where(reg => reg.InscricaoAutomatica))
                    {
                        regra.Mandatorio = true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates or updates the content's single RestritoPara audience from the screen rules and
        /// then records its users; the returned audience is the parent for the other two handlers.
        /// </summary>
        private PublicoAlvo TratamentoRestritoPara(PublicoAlvoDaTela entidade, List<PublicoAlvo> listaDePublicosDoConteudo, PublicoAlvoSimplificadoComRegras publicoAlvoComRegras, bool usuarioConfirmouManterVisibilidade = false, bool testeMockado = false)
        {
            int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
            // The first RestritoPara audience in the snapshot is the one updated; any other is
            // left untouched.
            PublicoAlvo publicoAlvoTipoRestrito = listaDePublicosDoConteudo.FirstOrDefault(publicoAlvo => publicoAlvo.Tipo == EnumTipoDePublicoAlvo.RestritoPara);

            if (publicoAlvoTipoRestrito == null)
            {
                // When none exists the screen object itself becomes the new audience: Id 0 marks
                // an insert, and for example Trilhas with content 42 gives "Regra de
                // Visibilidade_Trilhas_42". These changes remain on publicoAlvoComRegras, but the
                // later handlers copy identity fields from their own audiences.
                publicoAlvoComRegras.Id = 0;
                publicoAlvoComRegras.IdentificadorCliente = string.Format("Regra de Visibilidade_{0}_{1}", publicoAlvoComRegras.TipoDeConteudo.ToString(), publicoAlvoComRegras.ConteudoId);
                publicoAlvoComRegras.Tipo = EnumTipoDePublicoAlvo.RestritoPara;
                publicoAlvoTipoRestrito = Service.Cadastro(publicoAlvoComRegras, false, idUsuario, testeMockado) as PublicoAlvo;
            }
            else
            {
                // A null filter carries every rule into the restricted audience.
                var publicoAlvoAtualizado = ObterPublicoAlvoComAtualizacoes(publicoAlvoTipoRestrito, publicoAlvoComRegras, null);

                // Keeps the returned entity's PossuiRegras in step with the rules just saved,
                // since the Editar call receives the rebuilt copy instead.
                publicoAlvoTipoRestrito.PossuiRegras = publicoAlvoAtualizado.PossuiRegras;

                Service.Editar(publicoAlvoAtualizado, false, true, usuarioConfirmouManterVisibilidade, idUsuario, testeMockado);
            }

            // Receives all screen rules and the screen visibility, whichever branch ran above.
            Service.GravarUsuariosRestritoPara(publicoAlvoTipoRestrito, publicoAlvoComRegras.Regras, publicoAlvoTipoRestrito.ConteudoId, publicoAlvoTipoRestrito.TipoDeConteudo, entidade.Visibilidade);

            return publicoAlvoTipoRestrito;
        }

        /// <summary>
        /// Cria o público alvo de inscrição automática.
        /// Cria as iscrições das regras pertencentes apenas a este.
        /// </summary>
        private void TratamentoDaInscricaoAutomatica(List<PublicoAlvo> listaDePublicosDoConteudo, PublicoAlvoSimplificadoComRegras publicoAlvoComRegras, PublicoAlvo publicoAlvoDoConteudo, bool usuarioConfirmouManterVisibilidade = false, bool testeMockado = false)
        {
            // Only online courses, in-person courses and trails get an auto-enrolment audience;
            // other types skip the whole method.
            if (publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoOnline ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoPresencial ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                // The first InscricaoAutomatica audience in the snapshot is the one reused.
                PublicoAlvo publicoAlvoTipoInscricao = listaDePublicosDoConteudo.FirstOrDefault(publicoAlvo => publicoAlvo.Tipo == EnumTipoDePublicoAlvo.InscricaoAutomatica);

                if (publicoAlvoTipoInscricao == null)
                {
                    // New audiences hang under the restricted audience through IdPai; for example
                    // CursoOnline content 42 gets "Regra de
                    // Visibilidade_CursoOnline_42_InscricaoAutomatica".
                    publicoAlvoTipoInscricao = new PublicoAlvo()
                    {
                        IdentificadorCliente = string.Format("Regra de Visibilidade_{0}_{1}_InscricaoAutomatica", publicoAlvoDoConteudo.TipoDeConteudo.ToString(), publicoAlvoDoConteudo.ConteudoId),
                        ConteudoId = publicoAlvoDoConteudo.ConteudoId,
                        TipoDeConteudo = publicoAlvoDoConteudo.TipoDeConteudo,
                        Tipo = EnumTipoDePublicoAlvo.InscricaoAutomatica,
                        Ativo = publicoAlvoDoConteudo.Ativo,
                        IdPai = publicoAlvoDoConteudo.Id,
                        PossuiRegras = publicoAlvoComRegras.Regras.Any(regra => regra.InscricaoAutomatica)
                    };

                    // Only auto-enrolment rules are copied, and PossuiRegras is recomputed with
                    // the same filter.
                    var publicoAlvoComAtualizacoes = ObterPublicoAlvoComAtualizacoes(publicoAlvoTipoInscricao, publicoAlvoComRegras, regra => regra.InscricaoAutomatica);
                    // The service result replaces the local object, so the user-recording calls
                    // below use the saved audience.
                    publicoAlvoTipoInscricao = Service.Cadastro(publicoAlvoComAtualizacoes, true, idUsuario, testeMockado) as PublicoAlvo;
                }
                else
                {
                    var publicoAlvoComAtualizacoes = ObterPublicoAlvoComAtualizacoes(publicoAlvoTipoInscricao, publicoAlvoComRegras, regra => regra.InscricaoAutomatica);

                    Service.Editar(publicoAlvoComAtualizacoes, true, true, usuarioConfirmouManterVisibilidade, idUsuario, testeMockado);
                }

                // The users call runs for every content type accepted above, not only trails,
                // before the auto-enrolment registrations.
                Service.GravarUsuariosTrilha(publicoAlvoTipoInscricao, publicoAlvoTipoInscricao.ConteudoId, publicoAlvoTipoInscricao.TipoDeConteudo, idUsuario, false);
                // Only auto-enrolment rules whose Tipo is the PublicoAlvo entity type are used for
                // the registrations.
                Service.GravarUsuariosInscricaoAutomatica(publicoAlvoTipoInscricao, publicoAlvoComRegras.Regras.Where(regra => regra.Tipo == EnumTipoDeEntidade.PublicoAlvo && regra.InscricaoAutomatica), publicoAlvoTipoInscricao.ConteudoId, publicoAlvoTipoInscricao.TipoDeConteudo, idUsuario, false);
            }
        }

        /// <summary>
        /// Cria o indicação de publico alvo.
        /// Cria os comunicados indicados pertencentes apenas a este.
        /// 
        /// O motivo de ter dois indicados a princípio é porque a regra de obrigatoriedade em trilhas é diferenciada de indicados.
        /// Como indicado, independente de configuração, o destino tem que ver o conteudo o que diverge do tratamento em trilhas.
        /// </summary>
        private void TratamentoDoIndicadoPara(List<PublicoAlvo> listaDePublicosDoConteudo, PublicoAlvoSimplificadoComRegras publicoAlvoComRegras, PublicoAlvo publicoAlvoDoConteudo, bool usuarioConfirmouManterVisibilidade = false, bool testeMockado = false)
        {
            // These nine content types get an IndicadoPara audience; other types skip this method.
            if (publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Arquivo ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Artigo ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Audio ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoOnline ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoPresencial ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.GaleriaDeFotos ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Link ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas ||
                publicoAlvoComRegras.TipoDeConteudo == EnumTipoConteudoParaOperacao.Video)
            {
                int idUsuario = (UsuarioLogado as IEntidadeBase)?.Id ?? (int)EnumUsuarioEsoterico.LgCore;
                // The first IndicadoPara audience in the snapshot is the one reused.
                PublicoAlvo publicoAlvoTipoObrigatorio = listaDePublicosDoConteudo.FirstOrDefault(publicoAlvo => publicoAlvo.Tipo == EnumTipoDePublicoAlvo.IndicadoPara);

                if (publicoAlvoTipoObrigatorio == null)
                {
                    // New indicated audiences also use the restricted audience as IdPai; the
                    // identifier ends in "_Mandatorio", for example "Regra de
                    // Visibilidade_Video_42_Mandatorio".
                    publicoAlvoTipoObrigatorio = new PublicoAlvo()
                    {
                        IdentificadorCliente = string.Format("Regra de Visibilidade_{0}_{1}_Mandatorio", publicoAlvoDoConteudo.TipoDeConteudo.ToString(), publicoAlvoDoConteudo.ConteudoId),
                        ConteudoId = publicoAlvoDoConteudo.ConteudoId,
                        TipoDeConteudo = publicoAlvoDoConteudo.TipoDeConteudo,
                        Tipo = EnumTipoDePublicoAlvo.IndicadoPara,
                        Ativo = publicoAlvoDoConteudo.Ativo,
                        IdPai = publicoAlvoDoConteudo.Id,
                        PossuiRegras = publicoAlvoComRegras.Regras.Any(regra => regra.Mandatorio)
                    };

                    // Only mandatory rules are copied, so the flags set by
                    // TratamentoObrigatoriedadeDeAcordoComAVisibilidade decide the content of this
                    // audience.
                    var publicoAlvoComAtualizacoes = ObterPublicoAlvoComAtualizacoes(publicoAlvoTipoObrigatorio, publicoAlvoComRegras, regra => regra.Mandatorio);
                    publicoAlvoTipoObrigatorio = Service.Cadastro(publicoAlvoComAtualizacoes, false, idUsuario, testeMockado) as PublicoAlvo;
                }
                else
                {
                    var publicoAlvoComAtualizacoes = ObterPublicoAlvoComAtualizacoes(publicoAlvoTipoObrigatorio, publicoAlvoComRegras, regra => regra.Mandatorio);
                    // Keeps the stored entity's PossuiRegras in step with the rebuilt copy, which
                    // is the object actually passed to Editar.
                    publicoAlvoTipoObrigatorio.PossuiRegras = publicoAlvoComAtualizacoes.PossuiRegras;
                    
                    Service.Editar(publicoAlvoComAtualizacoes, false, true, usuarioConfirmouManterVisibilidade, idUsuario, testeMockado);
                }

                // Receives every screen rule, not only the mandatory ones copied into the
                // audience.
                Service.GravarUsuariosIndicadoPara(publicoAlvoTipoObrigatorio, publicoAlvoComRegras.Regras, publicoAlvoTipoObrigatorio.ConteudoId, publicoAlvoTipoObrigatorio.TipoDeConteudo);
                // The logged-in user is cast directly here, without the LgCore fallback used for
                // idUsuario above.
                Service.GravarRegistrosComunicadoIndicadoPara(publicoAlvoTipoObrigatorio, publicoAlvoTipoObrigatorio.ConteudoId, publicoAlvoTipoObrigatorio.TipoDeConteudo, ((IEntidadeBase)UsuarioLogado).Id);
            }
        }

        #endregion Metodos Privados
    }
}
