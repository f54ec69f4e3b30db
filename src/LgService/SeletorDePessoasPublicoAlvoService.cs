/*
 * Brings the open user memberships of one target audience in line with the users its rules select
 * now. PrepareExecute loads the audience and its rules. It also rewrites audience rules and
 * hierarchical department rules into rules that work on descendants. Execute then runs the rules
 * through Selecione and compares the result with the current memberships in DeParaDosUsuarios. It
 * adds new members, finalizes removed ones and can rerun a visible-ids procedure for the linked
 * content. An audience with no rules has every open membership finalized. Data access goes through
 * the services exposed as virtual properties, plus Dapper and SqlCommand calls on the
 * SQLServerConn connection string.
 */
using System;
using System.Linq;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Services;
using LgModel;
using LgEnumeradores;
using LgVModel;
using LgEspecificacoes;
using LgSpecification;
using LgInfraServico;
using Dapper;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using Selsalio.Arquitetura.Interfaces;
using LgEntidades;
namespace LgService
{
    /// <summary>
    /// The dependency properties below return null unless a derived class overrides them. The
    /// methods that use them call them with no null check.
    /// </summary>
    public class SeletorDePessoasPublicoAlvoService : TransactionalService
    {
        [ExcludeFromCodeCoverage]
        protected virtual TraducaoService TraducaoService => null;
        [ExcludeFromCodeCoverage]
        protected virtual PublicoAlvoService PublicoAlvoService => null;
        [ExcludeFromCodeCoverage]
        protected virtual RegraDePublicoAlvoService RegraDePublicoAlvoService => null;
        [ExcludeFromCodeCoverage]
        protected virtual DepartamentoService DepartamentoService => null;
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Usuario> UsuarioService => null;
        [ExcludeFromCodeCoverage]
        protected virtual UsuarioPublicoAlvoService UsuarioPublicoAlvoService => null;
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<PublicoAlvo> PublicoAlvoServiceFullService => null;
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ConfiguracaoBanco> ConfiguracaoBancoService => null;
        /// <summary>
        /// Each access builds a new LgPagination, with int.MaxValue as its last argument. Selecione
        /// passes it to the selector spec's List call.
        /// </summary>
        public virtual LgPagination PAGINACAO_MAXIMA =>
            new LgPagination(0, false, int.MaxValue);
        /// <summary>
        /// Loads the audience with its rules and rewrites two kinds of rule in memory. The caller
        /// gets them back through Regras, and nothing is written to the database. Returns null when
        /// no audience matches idPublicoAlvo.
        /// </summary>
        public PublicoAlvoSimplificadoComRegras PrepareExecute(int idPublicoAlvo, bool testeMockado = false)
        {
            PublicoAlvoComRegrasSpec spec =
                 CreateSpec<PublicoAlvoComRegrasSpec>()
                     .DefinaPatametros(idPublicoAlvo);
            PublicoAlvoSimplificadoComRegras publicoAlvo = PublicoAlvoService.FirstOrDefaultSelect<PublicoAlvoSimplificadoComRegras>(spec);
            if (publicoAlvo != null)
            {
                // Both filters are deferred Where calls over the rule collection that Regras held
                // at this point. They read that collection, not the lists assigned to Regras
                // further down.
                var regrasTipoPublicoAlvo = publicoAlvo.Regras.Where(reg => reg.Tipo == EnumTipoDeEntidade.PublicoAlvo);
                // Only department rules with ConsiderarHierarquia set are expanded. Department
                // rules without it pass through unchanged.
                var regrasTipoDepartamento = publicoAlvo.Regras.Where(reg => reg.Tipo == EnumTipoDeEntidade.Departamento && reg.ConsiderarHierarquia == true);
                // Synthetic line numbers for the expanded department rules count down from here,
                // so the first one gets 2147483646. This keeps them apart from the real rule
                // lines.
                var linhaRegra = Int32.MaxValue;

                if (regrasTipoPublicoAlvo.Any())
                {
                    var linhasRegrasPublicoAlvo = regrasTipoPublicoAlvo.Select(regra => regra.Linha);
                    var lstRegras = publicoAlvo.Regras.Where(reg => !linhasRegrasPublicoAlvo.Any(linha => linha == reg.Linha)).ToList();
                    lstRegras = publicoAlvo.Regras.ToList();
                    // Each referenced audience id, parsed from Valor, is looked up once through
                    // Distinct to get its hierarchy path.
                    List<IdHierarquia> publicosAlvoAgregados = this.PublicoAlvoService.ObterPublicoAlvoHierarquia(
                                regrasTipoPublicoAlvo.Select(x => Int32.Parse(x.Valor)).Distinct().ToList()
                            );
                    publicosAlvoAgregados.ForEach(publicoAlvoHierarquia =>
                    {
                        var publicoAlvosGrupado = regrasTipoPublicoAlvo.Where(x => x.Valor == publicoAlvoHierarquia.Id.ToString()).ToList();
                        publicoAlvosGrupado.ForEach(
                            reg =>
                            {
                                // First throws if no rule with that Id is left in lstRegras.
                                var regraOriginal = lstRegras.First(r => r.Id == reg.Id);
                                lstRegras = lstRegras.Where(r => r.Id != reg.Id).ToList();
                                var regraDePulicoAlvo = new RegraDePublicoAlvo()
                                {
                                    Linha = regraOriginal.Linha,
                                    InscricaoAutomatica = regraOriginal.InscricaoAutomatica,
                                    Mandatorio = regraOriginal.Mandatorio,
                                    Valor = publicoAlvoHierarquia.Hierarquia,
                                    Tipo = EnumTipoDeEntidade.PublicosAlvoInferiores,
                                    TipoDeValor = EnumTipoDeValorDePublicoAlvo.Identificador
                                };
                                lstRegras.Add(regraDePulicoAlvo);
                            }
                        );
                    });
                    // Regras now holds the rewritten list, which the department block below reads
                    // through publicoAlvo.Regras.
                    publicoAlvo.Regras = lstRegras;
                }
                if (regrasTipoDepartamento.Any())
                {

                    // Every rule that shares a line with a hierarchical department rule is dropped
                    // here. Each such line is rebuilt below as one new line per department.
                    var linhasRegrasDepartamento = regrasTipoDepartamento.Select(regra => regra.Linha);
                    // Filtrar, para eliminar as linhas de org chart
                    var lstRegras = publicoAlvo.Regras.Where(reg => !linhasRegrasDepartamento.Any(linha => linha == reg.Linha)).ToList();

                    // Carregar os ids, e o caminho hierarquico, para poder ir procurar os filhos
                    List<IdHierarquia> departamentosAgregados = this.DepartamentoService.ObterDepartamentoHierarquia(
                                regrasTipoDepartamento.Select(x => Int32.Parse(x.Valor)).Distinct().ToList()
                            );

                    // Carregar todos os filhos
                    var regrasDepartamentosFilhos = departamentosAgregados.Select(
                        departamentoHierarquia =>
                        {
                            // Finds the department rule that produced this hierarchy entry, to
                            // copy its flags and to find the other rules on its original line.
                            var regra = regrasTipoDepartamento.Where(x => x.Valor == departamentoHierarquia.Id.ToString()).FirstOrDefault();
                            var regraDePulicoAlvo = new RegraDePublicoAlvo()
                            {

                                Valor = departamentoHierarquia.Hierarquia,
                                Tipo = EnumTipoDeEntidade.DepartamentosInferiores,
                                TipoDeValor = EnumTipoDeValorDePublicoAlvo.Identificador
                            };
                            regraDePulicoAlvo.Linha = --linhaRegra;
                            regraDePulicoAlvo.InscricaoAutomatica = regra.InscricaoAutomatica;
                            regraDePulicoAlvo.Mandatorio = regra.Mandatorio;
                            regraDePulicoAlvo.ConsiderarHierarquia = regra.ConsiderarHierarquia;


                            // The non-department rules on the original line are copied onto the
                            // new line so that the combined conditions still apply together. When
                            // two departments shared a line, each new line gets its own copies.
                            var regrasOrgChartSelecionadas = publicoAlvo.Regras.Where(reg => reg.Linha == regra.Linha && reg.Tipo != EnumTipoDeEntidade.Departamento);
                            if (regrasOrgChartSelecionadas.Any())
                            {
                                var regrasOrgChart = regrasOrgChartSelecionadas.Select(
                                    reg =>
                                     new RegraDePublicoAlvo()
                                     {
                                         Valor = reg.Valor,
                                         Tipo = reg.Tipo,
                                         TipoDeValor = reg.TipoDeValor,
                                         Linha = regraDePulicoAlvo.Linha,
                                         InscricaoAutomatica = reg.InscricaoAutomatica,
                                         Mandatorio = reg.Mandatorio
                                     }
                                );
                                lstRegras.AddRange(regrasOrgChart);
                            }

                            return regraDePulicoAlvo;
                        }
                    );
                    // The Select above is deferred. Its lambda, with the line decrement and the
                    // copies of the other rules, runs only while AddRange enumerates it here.
                    lstRegras.AddRange(regrasDepartamentosFilhos);

                    publicoAlvo.Regras = lstRegras;
                }

            }
            return publicoAlvo;
        }
        /// <returns>Representa a quantidade de usuários efetivados no público alvo</returns>
        public int Execute(int idPublicoAlvo, bool deveManterVisibilidade = false,bool testeMockado = false, int? IdConteudo = default(int?), EnumTipoConteudoParaOperacao tipoConteudo = EnumTipoConteudoParaOperacao.Nenhum)
        {
            // The same queue id links the staging of rows to finalize and the call that finalizes
            // them. This keeps the two calls on one batch.
            Guid idFila = Guid.NewGuid();

            var publicoAlvo = PrepareExecute(idPublicoAlvo, testeMockado);
            // Loads the audience's hierarchy path once. Both branches below use it to read the
            // open memberships of this audience and of every audience whose path starts with it.
            var publicoAlvoHierarquia = ObterUsuariosPublicoAlvo(idPublicoAlvo);


            if (publicoAlvo != null)
            {
                var regrasUsuarioEspecificoAExcluir = new List<RegraDePublicoAlvo>();

                var regras = publicoAlvo.Regras.ToList();
                List<RegraDePublicoAlvo> regrasUsuarioEspecificoAIncluir
                 = regras.Where(regra => regra.Tipo == EnumTipoDeEntidade.UsuarioIncluir && regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador).ToList();

                // Keeps only user-exclusion rules that stand alone on their line. For example, a
                // line holding just UsuarioExcluir with Valor "42" counts, while a line that also
                // holds a Cargo rule stays an ordinary rule and goes to the selector.
                regrasUsuarioEspecificoAExcluir = regras.GroupBy(regra => regra.Linha).Where(agrup => agrup.Count() == 1)
                        .Select(agrup => agrup.First())
                        .Where(regra => regra.Tipo == EnumTipoDeEntidade.UsuarioExcluir && regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador).ToList();

                // With no rules, the audience selects nobody. Every open membership is finalized,
                // and the number of memberships found is returned.
                if (!regras.Any())
                {
                    // Executando procedure, para garantir que os array's de HE/HS estejam sempre
                   // atualizados.
                    string sqlCommandExec = "EXEC PROC_AtualizaHierarquiaPublicosAlvo";
                    // An id of 0 makes ExecutarComandoComTimeOut run the command text without
                    // formatting it.
                    ExecutarComandoComTimeOut(sqlCommandExec, 0);

                    var usuariosAtualmenteNoPublico = ObterUsuariosPublicoAlvo(publicoAlvoHierarquia);
                    if (!testeMockado &&
                        usuariosAtualmenteNoPublico.Any())
                    {
                        // Memberships with SeguirVisibilidade and a grace period go to the
                        // visibility-aware finalizer instead of the plain one, which would clear
                        // SeguirVisibilidade.
                        IEnumerable<long> idsRegistrosParaFinalizarComVisibilidade = usuariosAtualmenteNoPublico.Where(upa => upa.SeguirVisibilidade && !upa.PrazoVisibilidadeEmDias.IsLgNull())
                                                                                                                 .Select(upa => upa.Id);
                        // Every other membership is finalized in two steps: the ids are staged
                        // under idFila, then the finalize call runs for that queue id.
                        IEnumerable<long> idsParaFinalizar = usuariosAtualmenteNoPublico.Select(registro => registro.Id).Except(idsRegistrosParaFinalizarComVisibilidade);
                        this.UsuarioPublicoAlvoService.AdicionarUsuariosTemporarioBulkDapper(idsParaFinalizar, idPublicoAlvo, "Finalizar", idFila);
                        this.UsuarioPublicoAlvoService.FinalizarUsuariosComTabelaTemporarioDapper(idFila, idPublicoAlvo);

                        this.UsuarioPublicoAlvoService.FinalizarUsuariosSeguirVisibilidadeInt64(idsRegistrosParaFinalizarComVisibilidade, 0);
                    }
                    // Here the visible-ids refresh depends only on IdConteudo having a value.
                    // There is no check of the audience type or of whether anything changed.
                    if (IdConteudo.HasValue)
                        ExecutarProcedureAtualizarIdsVisiveis(tipoConteudo, IdConteudo.Value);
                    return usuariosAtualmenteNoPublico.Count();

                }
                // Fills the display fields of each rule before they go to the selector.
                ObterResources(publicoAlvo);
                // Sends the selector every rule except the include-by-id rules and the stand-alone
                // exclusion rules. Those two kinds are applied to the result afterwards, below and
                // in DeParaDosUsuarios.
                IEnumerable<VModelUsuario> listaUsuariosSelecionadosParaOPublicoAlvo
                             = Selecione(regras.Where(regra => !(regra.Tipo == EnumTipoDeEntidade.UsuarioIncluir && regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador) && !regrasUsuarioEspecificoAExcluir.Any(exclusao => regra.Id == exclusao.Id)));

                if (regrasUsuarioEspecificoAExcluir.Any())
                {
                    // Each exclusion rule's Valor is parsed as a person id and taken out of the
                    // selection. Int32.Parse throws on a non-numeric Valor.
                    listaUsuariosSelecionadosParaOPublicoAlvo = listaUsuariosSelecionadosParaOPublicoAlvo
                        .Where(usuario => !regrasUsuarioEspecificoAExcluir.Any(exclusao => Int32.Parse(exclusao.Valor) == usuario.IdPessoa)).ToList();
                }

                // Cross joins the include-by-id rules with the selected users. It keeps the rules
                // whose Valor already matches a selected IdPessoa, meaning users the other rules
                // would have picked anyway.
                IEnumerable<RegraDePublicoAlvo> regrasUsuarioEspecificoAIncluirDeFato
                            = regrasUsuarioEspecificoAIncluir.SelectMany(
                                regra => listaUsuariosSelecionadosParaOPublicoAlvo,
                                (regra, selecionado) => new { regra, selecionado })
                                .Where(c => c.regra.Valor.Equals(c.selecionado.IdPessoa.ToString()))
                                .Select(c => c.regra);

                IEnumerable<VModelUsuarioPublicoAlvo> usuariosNoPublico = ObterUsuariosPublicoAlvo(publicoAlvoHierarquia);

                List<int> idsAdicionar = new List<int>();
                List<int> listaDeUsuarioAExcluir_idsUsuario = new List<int>();
                List<int> idsExcluir = new List<int>();
                List<long> idUsuarioPublicoAlvoAExcluir = new List<long>();

                // The argument order matters. listaDeUsuarioAExcluir_idsUsuario fills the
                // parameter named idsExcluir and so receives the user ids to remove. idsExcluir
                // fills idsUsuarioEspecificoAExcluir, which DeParaDosUsuarios never writes, so it
                // stays empty.
                DeParaDosUsuarios(regrasUsuarioEspecificoAIncluir.Select(regra => Int32.Parse(regra.Valor)).ToList(),
                                  usuariosNoPublico,
                                  listaUsuariosSelecionadosParaOPublicoAlvo,
                                  idsAdicionar,
                                  listaDeUsuarioAExcluir_idsUsuario,
                                  idsExcluir,
                                  idUsuarioPublicoAlvoAExcluir);
                // True only when the audience is linked to content: a positive ConteudoId and a
                // non-zero TipoDeConteudo. The add calls receive this flag.
                bool? teveIdConteudo = publicoAlvo.ConteudoId > 0 && (int)publicoAlvo.TipoDeConteudo > 0;

                IEnumerable<int> usuariosParaEfetivar = idsAdicionar.Distinct();

                // Users being removed whose membership follows visibility and has a grace period
                // in days. Their rows go to the visibility-aware finalizer and not to the plain
                // one.
                var usuariosSeguirVisibilidadeIdAuxiliar = usuariosNoPublico.Where(upa => listaDeUsuarioAExcluir_idsUsuario.Contains(upa.IdUsuario) && upa.SeguirVisibilidade && !upa.PrazoVisibilidadeEmDias.IsLgNull())
                                                                    .Select(upa => new { upa.Id, upa.IdUsuario });

                // The user ids being removed, minus those with a grace period. This count is added
                // to the number of users being added to give the return value.
                IEnumerable<int> usuariosSeguirVisibilidade = listaDeUsuarioAExcluir_idsUsuario.Except(usuariosSeguirVisibilidadeIdAuxiliar.Select(upa => upa.IdUsuario).Distinct()).Distinct();

                // The membership rows to finalize the plain way: every row of a removed user,
                // minus the rows handled by the visibility-aware finalizer.
                IEnumerable<long> idsRegistrosParaFinalizar = idUsuarioPublicoAlvoAExcluir.Except(usuariosSeguirVisibilidadeIdAuxiliar.Select(upa => upa.Id)).Distinct();

                // For example, 3 users to add and 2 removed users without a grace period give 5,
                // even when testeMockado skips the writes below.
                var qttdSelecionados = usuariosParaEfetivar.Count() + usuariosSeguirVisibilidade.Count();

                // testeMockado skips every database write. The method still returns the computed
                // count.
                if (!testeMockado)
                {
                    // When the audience is not linked to content, include-by-id rules that already
                    // match a selected user are removed through RegraDePublicoAlvoService.
                    if (!(bool)teveIdConteudo)
                    {
                        this.RegraDePublicoAlvoService.RemoverRegrasUsuarioEspecificoDesnecessaria(regrasUsuarioEspecificoAIncluirDeFato);
                    }
                        
                    var spec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
                    string value;
                    string chave = "UsarBulkCopyVisibilidade";
                    spec.DefineParameters(chave);
                    // Reads the UsarBulkCopyVisibilidade setting. A missing value or one that is
                    // not a boolean makes TryParse leave usarBulkCopy false, so the per-user
                    // AdicionarUsuarios path runs.
                    value = ConfiguracaoBancoService.FirstOrDefaultSelect<string>(spec);
                    bool usarBulkCopy;
                    bool.TryParse(value, out usarBulkCopy);
                    if (usarBulkCopy)
                        this.UsuarioPublicoAlvoService.AdicionarUsuariosBulkDapper(usuariosParaEfetivar, idPublicoAlvo, (bool)teveIdConteudo);
                    else
                        this.UsuarioPublicoAlvoService.AdicionarUsuarios(usuariosParaEfetivar, idPublicoAlvo, (bool)teveIdConteudo);

                    // Stages the plain removals under idFila, then finalizes that queue. This is
                    // the same pattern the no-rules branch uses.
                    this.UsuarioPublicoAlvoService.AdicionarUsuariosTemporarioBulkDapper(idsRegistrosParaFinalizar, idPublicoAlvo, "Finalizar", idFila);
                    this.UsuarioPublicoAlvoService.FinalizarUsuariosComTabelaTemporarioDapper(idFila, idPublicoAlvo);

                    this.UsuarioPublicoAlvoService.FinalizarUsuariosSeguirVisibilidadeInt64(usuariosSeguirVisibilidadeIdAuxiliar.Select(upa => upa.Id), 0);
                    // The visible-ids procedure reruns only for RestritoPara audiences with a
                    // positive IdConteudo, and only when at least one add or finalize took place.
                    if (IdConteudo > 0 && publicoAlvo.Tipo == EnumTipoDePublicoAlvo.RestritoPara && (usuariosParaEfetivar.Any() || idsRegistrosParaFinalizar.Any() || usuariosSeguirVisibilidadeIdAuxiliar.Any()))
                    {
                        ExecutarProcedureAtualizarIdsVisiveis(tipoConteudo, IdConteudo.Value);
                    }
                }

                return qttdSelecionados;
            }

            // Returned only when PrepareExecute found no audience.
            return 0;

        }
        /// <summary>
        /// Runs the rule set through AlgoritmoSeletorSpec with PAGINACAO_MAXIMA and returns the
        /// users it selects. Because of the as cast, the result is null whenever List returns
        /// something other than a List&lt;VModelUsuario&gt;.
        /// </summary>
        public IEnumerable<VModelUsuario> Selecione(IEnumerable<RegraDePublicoAlvo> regras)
        {
            var algoritmoSeletorSpec = CreateSpec<AlgoritmoSeletorSpec>();
            algoritmoSeletorSpec.AdicioneParametros(regras);
            var usuariosEfetivar = algoritmoSeletorSpec.List(PAGINACAO_MAXIMA) as List<VModelUsuario>;
            return usuariosEfetivar;
        }
        /// <summary>
        /// Sets the display fields on each rule: a translated operator name, an order and a
        /// LIKE-style value pattern. Rules are changed in place.
        /// </summary>
        private void ObterResources(PublicoAlvoSimplificadoComRegras entidade)
        {
            if (entidade.Regras != null)
            {
                // Resource keys for the operator names. The key for Diferente is the literal
                // DiferenteTexto and not the enum name, which is why that case is looked up again
                // below.
                List<string> lstChavesDescricaoPublicoAlvo = new List<string> { EnumTipoDeValorDePublicoAlvo.Contem.ToString(), EnumTipoDeValorDePublicoAlvo.IniciaCom.ToString(), "DiferenteTexto", EnumTipoDeValorDePublicoAlvo.Identificador.ToString(), EnumTipoDeValorDePublicoAlvo.TerminaCom.ToString() };
                // Chamada para o serviço para trazer a lista de traduções;
                List<LgResource> lstResources = TraducaoService.ObtenhaResource(lstChavesDescricaoPublicoAlvo);

                foreach (RegraDePublicoAlvo regra in entidade.Regras)
                {
                    // Uses the translated name when a resource with the enum's name exists, and
                    // otherwise the enum name itself.
                    regra.TipoDeValorNome = lstResources.FirstOrDefault(x => x.Nome.Equals(regra.TipoDeValor.ToString()))?.Valor ?? regra.TipoDeValor.ToString();

                    // A ORdem em que as regras serão apresentadas na tela será por tipo em ordem de inclusão das regras
                    regra.Ordem = (int)regra.Tipo;

                    // NomeValor gets the value with SQL LIKE wildcards that match the operator.
                    // For example, Valor "ana" gives "%ana%" for Contem, "ana%" for IniciaCom and
                    // "%ana" for TerminaCom. Operators not listed get an empty string.
                    switch (regra.TipoDeValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Contem:
                            regra.NomeValor = "%" + regra.Valor + "%";
                            break;
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            regra.TipoDeValorNome = lstResources.FirstOrDefault(x => x.Nome.Equals("DiferenteTexto"))?.Valor ?? regra.TipoDeValor.ToString();
                            regra.NomeValor = regra.Valor;
                            break;
                        case EnumTipoDeValorDePublicoAlvo.Identificador:
                            regra.NomeValor = regra.Valor;
                            break;
                        case EnumTipoDeValorDePublicoAlvo.IniciaCom:
                            regra.NomeValor = regra.Valor + "%";
                            break;
                        case EnumTipoDeValorDePublicoAlvo.TerminaCom:
                            regra.NomeValor = "%" + regra.Valor;
                            break;
                        default:
                            regra.NomeValor = string.Empty;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Compares the current members with the newly selected ones. It fills idsAdicionar with
        /// user ids to add, idsExcluir with user ids to remove and usuarioPublicoAlvoAExcluir with
        /// the membership row ids of those removed users. For example, current {1,2,3}, selected
        /// {2,3,4} and specific {5} give add {4,5}, remove {1}, plus every open membership row of
        /// user 1. When all three inputs are empty, nothing is written.
        /// </summary>
        private void DeParaDosUsuarios(IEnumerable<int> idUsuariosEspecificos, IEnumerable<VModelUsuarioPublicoAlvo> usuariosAtualmenteNoPublico, IEnumerable<VModelUsuario> usuariosSelecionadosParaPublicoTela, List<int> idsAdicionar, List<int> idsExcluir, List<int> idsUsuarioEspecificoAExcluir, List<long> usuarioPublicoAlvoAExcluir)
        {
            if (usuariosAtualmenteNoPublico.Any() || usuariosSelecionadosParaPublicoTela.Any() || idUsuariosEspecificos.Any())
            {
                var listaDeUsuarioAExcluir = usuariosAtualmenteNoPublico.Select(vmUPA => new UsuarioExcluir() { IdUsuario = vmUPA.IdUsuario, IdUsuarioPublicoAlvo = vmUPA.Id }).ToList();
                var listaDeUsuarioAExcluir_IdsDistinct = usuariosAtualmenteNoPublico.Select(usuario => usuario.IdUsuario).Distinct().ToList();
                var listaDeUsuarioAIncluir_IdsDistinct = usuariosSelecionadosParaPublicoTela.Select(usuario => usuario.IdPessoa).Distinct().ToList();

                if (idUsuariosEspecificos.Any())
                {
                    // Users named by include-by-id rules are added to the selection whatever the
                    // other rules chose. Distinct then removes repeats.
                    listaDeUsuarioAIncluir_IdsDistinct.AddRange(idUsuariosEspecificos);
                    listaDeUsuarioAIncluir_IdsDistinct = listaDeUsuarioAIncluir_IdsDistinct.Distinct().ToList();
                }

                //Tratamento para os casos onde não há usuários selecionados para o público alvo antes de começarmos, ou para os casos onde no final das contas, não há usuários selecionados
                if (!listaDeUsuarioAExcluir_IdsDistinct.Any())
                    idsAdicionar.AddRange(listaDeUsuarioAIncluir_IdsDistinct);
                else if (!listaDeUsuarioAIncluir_IdsDistinct.Any())//Caso não haja um usuário sequer após a execução do action, todos no público serão excluídos
                    idsExcluir.AddRange(listaDeUsuarioAExcluir_IdsDistinct);
                else //Por padrão, o processo caso houvessem usuários selecionados antes e depois do processo
                {
                    var listaDeUsuariosAExcluir = listaDeUsuarioAExcluir_IdsDistinct.Except(listaDeUsuarioAIncluir_IdsDistinct);
                    idsExcluir.AddRange(listaDeUsuariosAExcluir);

                    var listaDeUsuariosAIncluir = listaDeUsuarioAIncluir_IdsDistinct.Except(listaDeUsuarioAExcluir_IdsDistinct);
                    idsAdicionar.AddRange(listaDeUsuariosAIncluir);
                }
                // A user can hold several open membership rows, for example from descendant
                // audiences. Every row of a removed user is collected.
                IEnumerable<long> usuarioPublicoAlvoAExcluirIds
                        = listaDeUsuarioAExcluir
                        .Where(c => idsExcluir.Contains(c.IdUsuario))
                        .Select(d => d.IdUsuarioPublicoAlvo);

                usuarioPublicoAlvoAExcluir.AddRange(usuarioPublicoAlvoAExcluirIds);
            }
        }
        /// <summary>
        /// Pairs a user id with one of that user's membership row ids, so that removed users can be
        /// mapped back to the rows to finalize.
        /// </summary>
        public class UsuarioExcluir
        {
            public int IdUsuario { get; set; }
            public long IdUsuarioPublicoAlvo { get; set; }
        }

        /// <summary>
        /// Returns only open memberships, those with no DataFinal. With a hierarchy path, it covers
        /// every audience whose Hierarquia begins with that path. With no path, it covers just this
        /// audience's id. A null argument throws when Hierarquia is read.
        /// </summary>
        private IEnumerable<VModelUsuarioPublicoAlvo> ObterUsuariosPublicoAlvo(PublicoAlvohierarquia publicoAlvo)
        {
            var sqlserverConnStr = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            var sqlConn = new SqlConnection(sqlserverConnStr);
            sqlConn.Open();

            List<VModelUsuarioPublicoAlvo> usuariosAtualmenteNoPublico = new List<VModelUsuarioPublicoAlvo>();

            if (!string.IsNullOrEmpty(publicoAlvo.Hierarquia))
            {

                string Comando = @"
                                  select  UPA.Id, UPA.DataInicial, UPA.DataFinal,
		                                UPA.IdUsuario,UPA.IdPublicoAlvo, 
		                                UPA.SeguirVisibilidade,UPA.PrazoVisibilidadeEmDias  
                                        from UsuarioPublicoAlvo UPA (NOLOCK)
                                        JOIN PublicoAlvo PA (NOLOCK) ON UPA.IdPublicoAlvo = PA.Id
                                  WHERE 
                                     PA.Hierarquia like (@Hierarquia + '%') 
                                    ";
                var param = new DynamicParameters();
                param.Add("@Hierarquia", publicoAlvo.Hierarquia);
                var queryResult = sqlConn.Query<VModelUsuarioPublicoAlvo>(Comando, param).ToList();
                // The DataFinal filter runs in memory after the query, so closed memberships are
                // still read from the database.
                usuariosAtualmenteNoPublico = queryResult.Where(x => !x.DataFinal.HasValue).ToList();
            }
            else
            {
                string Comando = @"
                                  select  UPA.Id, UPA.DataInicial, UPA.DataFinal,
		                                UPA.IdUsuario,UPA.IdPublicoAlvo, 
		                                UPA.SeguirVisibilidade,UPA.PrazoVisibilidadeEmDias  
                                        from UsuarioPublicoAlvo UPA (NOLOCK)
                                        JOIN PublicoAlvo PA (NOLOCK) ON UPA.IdPublicoAlvo = PA.Id
                                  WHERE 
                                     PA.ID =@IdPublicoAlvo 
                                    ";
                var param = new DynamicParameters();
                param.Add("@IdPublicoAlvo", publicoAlvo.IdPublicoAlvo);
                var queryResult = sqlConn.Query<VModelUsuarioPublicoAlvo>(Comando, param).ToList();
                usuariosAtualmenteNoPublico = queryResult.Where(x => !x.DataFinal.HasValue).ToList();
            }
            sqlConn.Close();
            return usuariosAtualmenteNoPublico;
        }

        /// <summary>
        /// Loads the Hierarquia and Id of one audience. Returns null when idPublico is zero or
        /// negative, or when no row matches.
        /// </summary>
        private PublicoAlvohierarquia ObterUsuariosPublicoAlvo(int idPublico)
        {
            var sqlserverConnStr = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            var sqlConn = new SqlConnection(sqlserverConnStr);
            sqlConn.Open();
            if (idPublico > 0)
            {

                string Comando = $@"select  PA.hierarquia, Pa.Id IdPublicoAlvo  from PublicoAlvo PA (NOLOCK)
                                WHERE PA.Id =  @IdPublico ";
                var param = new DynamicParameters();
                param.Add("@IdPublico", idPublico);
                var queryResult = sqlConn.Query<PublicoAlvohierarquia>(Comando, param).FirstOrDefault();
                sqlConn.Close();
                return queryResult;
            }
            else
            {
                sqlConn.Close();
                return null;
            }
        }
        /// <summary>
        /// Picks the visible-ids procedure for the content type: courses, trails, or the base
        /// content types. For any other type, nothing is run.
        /// </summary>
        private void ExecutarProcedureAtualizarIdsVisiveis(EnumTipoConteudoParaOperacao tipoConteudo, int idConteudo)
        {
            string ExecutarProc = string.Empty;
            switch (tipoConteudo)
            {
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:
                    {
                        // The {0} placeholder is filled with the content id by
                        // ExecutarComandoComTimeOut. This happens only when that id is positive.
                        ExecutarProc = "EXEC PROC_AtualizarIdsCursosVisiveis NULL, {0}";
                        break;
                    }
                case EnumTipoConteudoParaOperacao.Trilhas:
                    {
                        ExecutarProc = "EXEC PROC_AtualizarIdsTrilhasVisiveis NULL, {0}";
                        break;
                    }
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    {
                        ExecutarProc = "EXEC PROC_AtualizarIdsConteudosBaseVisiveis NULL, {0}";
                        break;
                    }
                default:
                    {
                        ExecutarProc = string.Empty;
                        break;
                    }
            }
            if (!string.IsNullOrWhiteSpace(ExecutarProc))
            {
                ExecutarComandoComTimeOut(ExecutarProc, idConteudo);
            }


        }

        /// <summary>
        /// Runs a command text on a new connection that is closed by using. An empty text does
        /// nothing. idRegistro is formatted into {0} only when it is positive, and otherwise the
        /// text is sent unchanged.
        /// </summary>
        public void ExecutarComandoComTimeOut(string strProc, int idRegistro)
        {
            if (!string.IsNullOrEmpty(strProc))
            {
                var sqlserverConnStr = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
                using (var conn = new SqlConnection(sqlserverConnStr))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        string sprocExec = "";
                        if (idRegistro > 0)
                        {
                            sprocExec = string.Format(strProc, idRegistro);
                        }
                        else
                        {
                            sprocExec = strProc;
                        }
                        command.CommandText = sprocExec;
                        // Raises the timeout from SqlCommand's default of 30 seconds to
                        // int.MaxValue seconds, so long-running procedures are not cut off.
                        command.CommandTimeout = int.MaxValue;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

    }
}
