/*
 * Runs and queues background operations. Execute branches on the operation type. It may work
 * through the stored operations for a content item, send trail communication records for users
 * added to or removed from a target audience, or hand off to the target-audience, trail and alert
 * services. Enviar fills in the callback URL, the waiting state and the user, and can post the
 * parameters to the 'Rotinas' process over a named channel through RotinasExecuta, which also
 * serves the RotinasEstaExecutando probe. A database flag read in the constructor only selects
 * which message a timed-out post raises.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dapper;
using Fluent.ProcessCommunication;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using selsalio.infraestrutura.Excecoes;
using LgEntidades;
using LgEnumeradores;
using LgEspecificacoes;
using LgFabricas;
using LgModel;
using LgUtilitarios;
using LgVModel;

namespace LgService
{
    using System.Web.Http;

    [AllowAnonymous]
    public class OperacoesService : LgFullService<ParametrosDeExecucaoOperacao>
    {
        [ExcludeFromCodeCoverage]
        protected virtual PublicoAlvoService PublicoAlvoService => null;

        [ExcludeFromCodeCoverage]
        protected virtual UsuarioPublicoAlvoService UsuarioPublicoAlvoService => null;

        /// <summary>
        /// Set only by the constructor; RotinasExecuta reads it just to choose the message for a
        /// timed-out post.
        /// </summary>
        private bool _novoProcessamentoPA = false;

        public OperacoesService()
        {
            // Reads the 'NovoProcessamentoPA' row from the Configuracao table, so each new
            // instance costs one database round trip.
            var flagDoBanco = BuscarChave("NovoProcessamentoPA");
            // True only for the text 'true' in any casing, e.g. 'TRUE' is lowered to 'true' and
            // enables it; a missing row gives null and leaves it false, as does any other text.
            _novoProcessamentoPA = !string.IsNullOrWhiteSpace(flagDoBanco) && flagDoBanco.ToLower().Equals("true");
        }

        public object Execute(ParametrosDeExecucaoOperacao parametros)
        {
            // Saves pending changes of this service's context before any branch runs.
            this.SaveChanges();
            switch (parametros.TipoDeOperacao)
            {
                case EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo:
                    {
                        // Selects the stored operations registered for the requested content type
                        // and id.
                        var specParametrosExecucaoOperacaoPorConteudoSpec =
                            this.CreateSpec<ParametrosExecucaoOperacaoPorConteudoSpec>();
                        specParametrosExecucaoOperacaoPorConteudoSpec.DefinaPatametros(parametros.TipoDeConteudo,
                            parametros.IdDoConteudo);

                        // Reads up to PaginacaoMaxima rows and drops automatic-enrolment
                        // operations, so the InscricaoAutomatica case in the inner switch is never
                        // reached from here.
                        var listaComunicadosEAutorizadorSemInscricao =
                            this.List(specParametrosExecucaoOperacaoPorConteudoSpec,
                                PaginacaoMaxima).Where(operacao =>
                                operacao.TipoDeOperacao != EnumTipoDeOperacao.InscricaoAutomatica).ToList();

                        var agrupaOsAutorizadores = listaComunicadosEAutorizadorSemInscricao.OrderByDescending(operacao => operacao.Observacao);

                        // LINQ OrderBy is a stable sort and replaces the earlier key, so the final
                        // order is by TipoDeOperacao with ties kept in descending Observacao
                        // order; that compares text, so Observacao '9' runs before '10'.
                        var operacoesAExecutar = agrupaOsAutorizadores.OrderBy(operacao => operacao.TipoDeOperacao);

                        // Each operation is handled in its own try block, so a failure marks only
                        // that operation and the loop goes on.
                        foreach (var operacao in operacoesAExecutar)
                        {
                            try
                            {
                                switch (operacao.TipoDeOperacao)
                                {
                                    // Authorizer operations have no work here and are only marked
                                    // finished below.
                                    case EnumTipoDeOperacao.AutorizadorInscricao:
                                        break;
                                    case EnumTipoDeOperacao.InscricaoAutomatica:
                                        break;
                                    case EnumTipoDeOperacao.ComunicadosPosEdicao:
                                        {
                                            // Only trail content sends communications; other
                                            // content types go straight to being marked finished.
                                            if (operacao.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                                            {
                                                var specTrilha =
                                                    this.CreateSpec<TrilhaEnvioComunicadosPorIdTrilhaSpec>()
                                                        .DefineParameters(operacao.IdDoConteudo);
                                                var trilha = specTrilha.FirstOrDefault() as TrilhaEnvioComunicado;

                                                if (trilha.EnviarComunicadoVisibilidade)
                                                {
                                                    var idPa = 0;
                                                    // Observacao holds the target-audience id as text;
                                                    // if it does not parse, idPa stays 0 and both user
                                                    // queries run with 0.
                                                    int.TryParse(operacao.Observacao, out idPa);
                                                    var specUsuarioInscritos =
                                                        this.CreateSpec<UsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec>();
                                                    specUsuarioInscritos.DefinaParametros(idPa, true);

                                                    var specUsuarioRetirados =
                                                        this.CreateSpec<UsuarioPublicoAlvoFinalizadoPorPublicoAlvoSpec>();
                                                    specUsuarioRetirados.DefinaParametros(idPa,
                                                        true);

                                                    var usuariosInscritos =
                                                        this.UsuarioPublicoAlvoService.List(specUsuarioInscritos,
                                                            PaginacaoMaxima);

                                                    var usuariosRetirados =
                                                        this.UsuarioPublicoAlvoService.List(specUsuarioRetirados,
                                                            PaginacaoMaxima);


                                                    // The registration service is obtained from the
                                                    // interface factory once per operation.
                                                    var servico = FabricaDeServicosPorInterface
                                                               .Crie<br.ixvanor.produto.lms.dominio.Servicos.IServicoRegistroComunicadoTrilha>();

                                                    // Each list is sent only when it has users, so an
                                                    // audience with no changes writes no records.
                                                    if (usuariosInscritos != null && usuariosInscritos.Any())
                                                    {
                                                        // The cast between the two enums keeps the
                                                        // underlying number, so EnumDefinicoesDeComunicado
                                                        // and eTipoComunicadoTrilha must agree on the values
                                                        // for included and removed.
                                                        servico.InserirRegistroComunicadoTrilhaUsuario(
                                                               usuariosInscritos.Select(usuario => usuario.IdUsuario),
                                                               operacao.IdDoConteudo,
                                                               (br.ixvanor.produto.core.enumerador.Enumeradores.eTipoComunicadoTrilha)
                                                               LgEnumeradores.EnumDefinicoesDeComunicado.ComunicadoEnrolamentoTrilhaIncluido);
                                                    }

                                                    if (usuariosRetirados != null && usuariosRetirados.Any())
                                                    {
                                                        servico.InserirRegistroComunicadoTrilhaUsuario(
                                                               usuariosRetirados.Select(usuario => usuario.IdUsuario),
                                                               operacao.IdDoConteudo,
                                                               (br.ixvanor.produto.core.enumerador.Enumeradores.eTipoComunicadoTrilha)
                                                               LgEnumeradores.EnumDefinicoesDeComunicado.ComunicadoEnrolamentoTrilhaRemovido);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                // Reached only when the switch did not throw, which includes types
                                // that had no work.
                                operacao.Estado = EnumEstadoDaOperacao.Finalizado.ToString();
                            }
                            catch (ContextLgValidationException vex)
                            {
                                // Both catch blocks record the failure the same way, storing the
                                // message on the operation instead of letting it leave Execute.
                                operacao.Estado = EnumEstadoDaOperacao.Falha.ToString();
                                operacao.MensagemDeExecucao = vex.Message;
                            }
                            catch (Exception ex)
                            {
                                operacao.Estado = EnumEstadoDaOperacao.Falha.ToString();
                                operacao.MensagemDeExecucao = ex.Message;
                            }
                            // Saving after each operation writes its state before the next
                            // operation starts.
                            base.Update(operacao);
                            this.SaveChanges();
                        }

                        // After the stored operations, the content's target audience is processed
                        // with the original parameters.
                        this.PublicoAlvoService.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo(parametros);
                        break;
                    }

                // Shares the target-audience step with the post-edit case but skips the stored
                // operations.
                case EnumTipoDeOperacao.AlgoritmoSelecaoPublicosVinculados:
                    this.PublicoAlvoService.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo(parametros);
                    break;

                case EnumTipoDeOperacao.ChamadaDeExecucaoGeral:
                    this.PublicoAlvoService.RotinaProcessamentoDePublicoAlvo(parametros);
                    break;

                case EnumTipoDeOperacao.ChamadaDeExecucaoGeralRotina:
                    this.PublicoAlvoService.ProcessamentoDeInscricaoAutomatica(parametros);

                    // Only trail content also asks the trail service to prepare the
                    // target-audience links for the trail id.
                    if (parametros.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                    {
                        // Saves the changes made by the enrolment step before the trail service is
                        // called.
                        this.SaveChanges();
                        var servicoTrilha = FabricaDeServicosPorInterface.Crie
                            <br.ixvanor.produto.lms.dominio.Servicos.IServicoTrilha>();

                        servicoTrilha.PreparaVinculoEmpresaCargoDepartamentoPublicoAlvo(parametros.IdDoConteudo);
                    }

                    break;

                // Same send as the stored-operation branch, but driven directly by the request:
                // the audience id comes from parametros.Observacao, no trail setting is checked,
                // and no state is recorded.
                case EnumTipoDeOperacao.ComunicadosPosEdicao:
                    if (parametros.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                    {
                        var idPa = 0;
                        int.TryParse(parametros.Observacao, out idPa);
                        var specUsuarioInscritos =
                            this.CreateSpec<UsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec>();
                        specUsuarioInscritos.DefinaParametros(idPa,
                            true);

                        var specUsuarioRetirados =
                            this.CreateSpec<UsuarioPublicoAlvoFinalizadoPorPublicoAlvoSpec>();
                        specUsuarioRetirados.DefinaParametros(idPa,
                            true);

                        var usuariosInscritos =
                            this.UsuarioPublicoAlvoService.List(specUsuarioInscritos,
                                PaginacaoMaxima);

                        var usuariosRetirados =
                            this.UsuarioPublicoAlvoService.List(specUsuarioRetirados,
                                PaginacaoMaxima);


                        var servico = FabricaDeServicosPorInterface
                            .Crie<br.ixvanor.produto.lms.dominio.Servicos.IServicoRegistroComunicadoTrilha>();

                        if (usuariosInscritos != null && usuariosInscritos.Any())
                        {
                            servico.InserirRegistroComunicadoTrilhaUsuario(
                                usuariosInscritos.Select(usuario => usuario.IdUsuario),
                                parametros.IdDoConteudo,
                                (br.ixvanor.produto.core.enumerador.Enumeradores.eTipoComunicadoTrilha)
                                LgEnumeradores.EnumDefinicoesDeComunicado.ComunicadoEnrolamentoTrilhaIncluido);
                        }

                        if (usuariosRetirados != null && usuariosRetirados.Any())
                        {
                            servico.InserirRegistroComunicadoTrilhaUsuario(
                                usuariosRetirados.Select(usuario => usuario.IdUsuario),
                                parametros.IdDoConteudo,
                                (br.ixvanor.produto.core.enumerador.Enumeradores.eTipoComunicadoTrilha)
                                LgEnumeradores.EnumDefinicoesDeComunicado.ComunicadoEnrolamentoTrilhaRemovido);
                        }
                    }
                    break;
                case EnumTipoDeOperacao.InscricaoAutomatica:
                    // Collects each qualifying audience once, writes its trail users, then runs
                    // the general automatic enrolment.
                    var listPAHUSuariosTrilhaAhAdicionar = BuscarIdsPAhUsuariosTrilhasAhAdicionar();

                    foreach (var idPA in listPAHUSuariosTrilhaAhAdicionar)
                    {
                        this.PublicoAlvoService.GravarUsuariosTrilhaViaRotina(idPA);
                    }

                    this.PublicoAlvoService.ProcessamentoDeInscricaoAutomatica(parametros);

                    break;
                case EnumTipoDeOperacao.ReprovacaoPorPrazo:

                    // Deadline reprovals are wholly delegated to the alert service; the parameters
                    // are not used.
                    var servicoAlerta = FabricaDeServicosPorInterface.Crie<br.ixvanor.produto.lms.dominio.Servicos.IServicoAlerta>();

                    servicoAlerta.PreparaReprovacaoPorPrazo();

                    break;
                default:
                    // Any other operation type is rejected with a plain Exception naming the type.
                    throw new Exception($"Recurso não encontrado {parametros.TipoDeOperacao}");
            }

            // Returns the same parameters object it was given.
            return parametros;
        }

        public object Status(ParametrosDeStatusOperacao parametros)
        {
            // Returns its argument unchanged without looking anything up.
            return parametros;
        }


        public object Enviar(ParametrosDeExecucaoOperacao parametros, bool enviarParaRotinas = false, int idUsuario = 0)
        {
            // Stays empty when there is no local HTTP context, and that empty text is what gets
            // stored as Url.
            var urlCompleta = "";

            if (SessionRequest.LocalHttpContext != null)
            {
                urlCompleta = UtilitarioDeUri.ObtenhaUrlCompleta(SessionRequest, "infra/operacoes/execute");
            }

            // This is the same reference as parametros, so the caller's object is modified in
            // place.
            var parametroExecucaoOperacaoPreenchido = parametros;
            parametroExecucaoOperacaoPreenchido.Url = urlCompleta;
            parametroExecucaoOperacaoPreenchido.Estado = EnumEstadoDaOperacao.Aguardando.ToString();
            parametroExecucaoOperacaoPreenchido.IdUsuarioLogado = idUsuario;

            // Without enviarParaRotinas the filled parameters are returned and nothing is posted;
            // with it the caller gets the boxed bool from the post instead.
            if (!enviarParaRotinas) return parametroExecucaoOperacaoPreenchido;

            return RotinasExecuta(parametroExecucaoOperacaoPreenchido);
        }

        public bool RotinasEstaExecutando()
        {
            // Unlike Enviar, this builds the URL from SessionRequest without checking
            // LocalHttpContext first.
            var parametros = new ParametrosDeExecucaoOperacao()
            {
                IdDoConteudo = int.MinValue,
                LimiteDeTentativas = 1, //esta opção garante que vai executar uma única vez
                TipoDeConteudo = EnumTipoConteudoParaOperacao.Nenhum,
                TipoDeOperacao = EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo,
                Url = UtilitarioDeUri.ObtenhaUrlCompleta(SessionRequest, "infra/operacoes/execute"),
                Estado = EnumEstadoDaOperacao.Aguardando.ToString()
            };
            // Waits with twice the default timeout value and returns the bool the channel answers;
            // a timeout surfaces as ComunicacaoRotinaException, not as false.
            return RotinasExecuta(parametros, 10000);
        }

        public List<ParametrosDeExecucaoOperacao> Listagem(int tipoOperacao = 99, int tipoConteudo = 00, int estadoOperacao = 00, LgPaginacao paginacao = null)
        {
            // Without paging input, LgPaginacao(1, false) is used.
            paginacao = paginacao ?? new LgPaginacao(1, false);

            var specParametrosExecucaoOperacaoSpec = CreateSpec<ParametrosExecucaoOperacaoSpec>();
            // The integers are cast straight to the enums, so the defaults 99 and 0 become those
            // numeric values whether or not a member is defined for them; content id 0 and an
            // empty text fill the remaining filters.
            specParametrosExecucaoOperacaoSpec.DefinaPatametros((EnumTipoDeOperacao)tipoOperacao, (EnumTipoConteudoParaOperacao)tipoConteudo, 0,(EnumEstadoDaOperacao)estadoOperacao,"");
            var parametrosExecucaoOperacao = this.List(specParametrosExecucaoOperacaoSpec, paginacao);

            return parametrosExecucaoOperacao;

        }

        private bool RotinasExecuta(object parametros = null, int timeOut = 5000)
        {
            // Both settings must exist: Get returns null for a missing key and ToLower then
            // throws.
            var cliente = ConfigurationManager.AppSettings.Get("Cliente").ToLower();
            var nomeCliente = ConfigurationManager.AppSettings.Get("NomeCliente").ToLower();

            // Joins both lowered settings and appends 'NG'; e.g. Cliente 'Abc' and NomeCliente
            // 'Xy' give 'abcxyNG'.
            var nomeCanal = cliente + nomeCliente + "NG";

            try
            {
                // Posts the parameters on that channel and returns the remote side's bool reply,
                // waiting up to timeOut.
                return new ProcessCommunicationPost(nomeCanal).Post<bool>(parametros, timeOut);
            }
            catch (TimeoutException)
            {
                // Only TimeoutException is translated; the flag picks between a message naming the
                // configured client and one telling the user the rules were saved.
                if (!_novoProcessamentoPA)
                {
                    throw new ComunicacaoRotinaException(
                       "Houve uma falha na tentativa de comunicação com o serviço de 'Rotinas'. Verifique se ele está em execução para o cliente " + cliente + " e nome cliente " + nomeCliente + " configurado no app.config.");
                }

                throw new ComunicacaoRotinaException(
                       "As regras foram salvas com sucesso. Mas houve uma instabilidade na rotina, entre em contato com o administrador do sistema, para que as visibilidades sejam atualizadas.");
            }
        }

        private static string BuscarChave(string chave)
        {
            // Each call opens its own connection from the SQLServerConn connection string and
            // disposes it at the end of the using block.
            var connString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (var conexao = new SqlConnection(connString))
            {
                conexao.Open();
                var sql = @"SELECT TOP 1 Valor
                                FROM Configuracao
                                WHERE Chave = @chave ";

                // The key is sent as a query parameter; with no matching row FirstOrDefault gives
                // null, which the null-conditional ToLower passes through.
                var valor = conexao.Query<string>(sql, new { chave }).FirstOrDefault();
                return valor?.ToLower();
            }
        }
        private static List<int> BuscarIdsPAhUsuariosTrilhasAhAdicionar()
        {
            var connString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (var conexao = new SqlConnection(connString))
            {
                conexao.Open();
                // Selects, once each, audiences that match fixed type, rule and content filters,
                // point to an existing trail, and have a member with no usuariosTrilha row for
                // that trail, found by the left join leaving ut.id null.
                var sql = @"	    SELECT distinct PA.Id 
		                                from UsuarioPublicoAlvo upa
		                                inner join PublicoAlvo PA on PA.Id = upa.IdPublicoAlvo and  (pa.TipoDeConteudo =14
											                                and pa.PossuiRegras = 1 and pa.Tipo = 4  )
                                        inner join Trilha t on t.Id = PA.conteudoId
		                                left join usuariosTrilha ut on ut.IdUsuario = upa.IdUsuario and ut.IdTrilha = pa.ConteudoId
		                                where ut.id is null  ";
                return conexao.Query<int>(sql).ToList();
            }
        }
    }
}
