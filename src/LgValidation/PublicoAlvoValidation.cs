/*
 * Validates create, update, rule-update and removal of PublicoAlvo records and their
 * RegraDePublicoAlvo rows, recording each problem through AddInconsistency and handing the
 * collected set to base.RunTheContextValidation. Add and UpdateRegras run the shared
 * ValidacoesCRUD chain: per-line type uniqueness with renumbering of UsuarioIncluir rows,
 * existence of referenced records, and parent/child consistency inside each line. Add also removes
 * duplicate lines and rewrites entity.Regras. Update only checks the parent link, and Remove
 * checks that no rule or user still refers to the record. Lookups go through SpecFactory specs
 * built on the service, and rules are grouped by their Linha value throughout.
 */
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;
using LgEntidades;
using LgEnumeradores;
using LgEspecificacoes;
using LgException;
using LgInfraServico;
using LgModel;
using LgService;
using LgVModel;
using System.Web.ModelBinding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Extensions;

namespace LgValidation
{
    /// <summary>
    /// A line is the set of rules sharing one Linha value. UsuarioIncluir rules are kept out of
    /// that grouping by every check below and are handled as a flat list of user ids.
    /// </summary>
    public class PublicoAlvoValidation : LgValidation<PublicoAlvo>
    {
        /// <summary>
        /// Returns null unless a derived class overrides it.
        /// </summary>
        protected virtual IdiomaService IdiomaService { get { return null; } }
        /// <summary>
        /// The base service cast with as, so it is null when the base service is not a
        /// PublicoAlvoService. It is the service passed to SpecFactory.Create by the lookup methods
        /// below.
        /// </summary>
        protected PublicoAlvoService Service { get { return base.Service as PublicoAlvoService; } }

        #region [Auxiliar Methods]
        /// <summary>
        /// Adds an EntityNotFound inconsistency carrying the id as text, and runs the context
        /// validation, only when entity is null. A found entity leaves the pending inconsistencies
        /// untouched.
        /// </summary>
        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                base.AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));
                base.RunTheContextValidation();
            }
        }

        /// <summary>
        /// The spec lists NomeIdTipo rows that refer to entidade.Id, and the rows are split by
        /// comparing Tipo with the name of EnumTipoConteudoParaOperacao.PublicoAlvo. Rows of that
        /// type are other target audiences whose rules use this one; all other rows are content
        /// items. Each group yields its own inconsistency, both may be raised together, and context
        /// validation runs once after both.
        /// </summary>
        public void PublicoAlvoComoRegra(PublicoAlvo entidade, LgService.LgFullService<PublicoAlvo> publicoAlvoService)
        {
            //Busque os públicos alvo que tem o publicoAlvo.id cadastrado nas regras
            var regraComPublicoAlvoSpec = SpecFactory.Create<RegraPublicoAlvoPorTipoPublicoAlvoSpec>(publicoAlvoService).DefinaParametros(entidade.Id, true, false);
            var regraPublicoAlvoComPublicoAlvo =
                      publicoAlvoService.ListSelect<NomeIdTipo>(regraComPublicoAlvoSpec, new LgPaginacao(0, true, int.MaxValue));
            if ((bool)regraPublicoAlvoComPublicoAlvo?.Any())
            {
                if (regraPublicoAlvoComPublicoAlvo.Any(x => x.Tipo == EnumTipoConteudoParaOperacao.PublicoAlvo.ToString()))
                {
                    // Example: entity 7 with IdentificadorCliente "RH" and rows (12, "Gerentes",
                    // PublicoAlvo) and (15, "Novos", PublicoAlvo) gives the parameters "7 - RH"
                    // and "12 - Gerentes, 15 - Novos".
                    var parametros = new[] { $"{entidade.Id} - {entidade.IdentificadorCliente}", string.Join(", ", regraPublicoAlvoComPublicoAlvo.Where(x => x.Tipo == EnumTipoConteudoParaOperacao.PublicoAlvo.ToString()).Select(x => $"{x.Id} - {x.Nome}")) };
                    base.AddInconsistency(new LgGlobalizeValidationException("OPublicoAlvoXComRegrasEstSendoUsadoNasRegrasDoSSeguinteSPublicoSAlvoYComRegras", false, parametros));
                }
                if (regraPublicoAlvoComPublicoAlvo.Any(x => x.Tipo != EnumTipoConteudoParaOperacao.PublicoAlvo.ToString()))
                {
                    // Same formatting for the non-PublicoAlvo rows, reported with the
                    // linked-content message key that PublicoAlvoComConteudo also uses.
                    var parametros = new[] { $"{entidade.Id} - {entidade.IdentificadorCliente}", string.Join(", ", regraPublicoAlvoComPublicoAlvo.Where(x => x.Tipo != EnumTipoConteudoParaOperacao.PublicoAlvo.ToString()).Select(x => $"{x.Id} - {x.Nome}")) }; ;
                    base.AddInconsistency(new LgGlobalizeValidationException("OPublicoAlvoXVinculadoAConteudo", false, parametros));
                }
                // Reached only when at least one row was found, so a record with no references
                // adds nothing here.
                base.RunTheContextValidation();
            }
        }

        /// <summary>
        /// Uses an existence check rather than a list, so only the presence of a linked user
        /// matters. The message carries just "Id - IdentificadorCliente".
        /// </summary>
        public void PublicoAlvoComUsuarios(PublicoAlvo entidade, LgService.LgFullService<PublicoAlvo> publicoAlvoService)
        {
            //Se o público alvo possui usuários associados, impede exluir o público alvo.
            var usuariosPublicoAlvoSpec = SpecFactory.Create<UsuarioPublicoAlvoPorPublicoAlvoSpec>(publicoAlvoService).DefinaParametros(entidade.Id);
            var possuiUsuariosAssociados = usuariosPublicoAlvoSpec.Exists();
            if (possuiUsuariosAssociados)
            {
                var parametros = new[] { $"{entidade.Id} - {entidade.IdentificadorCliente}" };
                base.AddInconsistency(new LgGlobalizeValidationException("OPublicoAlvoXContemUsuariosVinculados", false, parametros));
                base.RunTheContextValidation();
            }
        }

        /// <summary>
        /// Maps TipoDeConteudo to the entity type that holds that content and checks whether
        /// ConteudoId exists there. When it exists, a linked-content inconsistency is added and
        /// context validation runs. Content types without a case, such as PublicoAlvo itself, leave
        /// spec null and add nothing.
        /// </summary>
        public void PublicoAlvoComConteudo(PublicoAlvoSimplificadoComRegras entidade, LgService.LgFullService<PublicoAlvo> publicoAlvoService)
        {
            var encontrou = false;

            ISpec spec = null;

            switch (entidade.TipoDeConteudo)
            {
                // All six of these content kinds are looked up as ConteudoBase, so one lookup
                // covers them.
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    spec = SpecFactory.Create<SpecFindById<ConteudoBase>>(Service).DefineParameters(entidade.ConteudoId);
                    break;
                // Both course kinds are looked up as Curso.
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:
                    spec = SpecFactory.Create<SpecFindById<Curso>>(Service).DefineParameters(entidade.ConteudoId);
                    break;
                case EnumTipoConteudoParaOperacao.Faq:
                    spec = SpecFactory.Create<SpecFindById<Faq>>(Service).DefineParameters(entidade.ConteudoId);
                    break;
                case EnumTipoConteudoParaOperacao.Premio:
                    spec = SpecFactory.Create<SpecFindById<Premio>>(Service).DefineParameters(entidade.ConteudoId);
                    break;
                case EnumTipoConteudoParaOperacao.Trilhas:
                    spec = SpecFactory.Create<SpecFindById<Trilha>>(Service).DefineParameters(entidade.ConteudoId);
                    break;
            }

            if (spec != null)
            {
                encontrou = spec.Exists();
                if (encontrou)
                {
                    // The second parameter names the content. For example, Faq with ConteudoId 40
                    // gives "Faq - 40".
                    var parametros = new[] { $"{entidade.Id} - {entidade.IdentificadorCliente}", $"{entidade.TipoDeConteudo.ToString()} - {entidade.ConteudoId}" };
                    base.AddInconsistency(new LgGlobalizeValidationException("OPublicoAlvoXVinculadoAConteudo", false, parametros));
                    base.RunTheContextValidation();
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the shared checks, then drops duplicate lines, which replaces entity.Regras with
        /// the filtered list. Context validation then runs once for everything collected.
        /// Deduplication runs after the checks, so the reported indexes refer to the rules before
        /// any line was dropped.
        /// </summary>
        public void Add(PublicoAlvoSimplificadoComRegras entity, Idioma idioma)
        {
            ValidacoesCRUD(entity, idioma);
            ValidacaoDuplicidadeNasLinhas(entity);
            base.RunTheContextValidation();
        }

        /// <summary>
        /// Only the parent link is checked on this path. Rule validation happens in UpdateRegras.
        /// </summary>
        public void Update(PublicoAlvoSimplificadoComRegras entity, LgFullService<PublicoAlvo> publicoAlvoService, Idioma idioma)
        {
            PaiDoPublicoAlvoDeveSerValido(entity);
        }

        /// <summary>
        /// Same shared checks as Add but without line deduplication, so entity.Regras keeps
        /// repeated lines. Only the null-to-empty replacement and the UsuarioIncluir renumbering
        /// change it.
        /// </summary>
        public void UpdateRegras(PublicoAlvoSimplificadoComRegras entity, LgFullService<PublicoAlvo> publicoAlvoService, Idioma idioma)
        {
            ValidacoesCRUD(entity, idioma);
            base.RunTheContextValidation();
        }

        /// <summary>
        /// Two independent blocking checks, each of which runs context validation itself when it
        /// finds a problem. Rule references are checked before linked users.
        /// </summary>
        public void Remove(PublicoAlvo entity, LgFullService<PublicoAlvo> publicoAlvoService)
        {
            PublicoAlvoComoRegra(entity, publicoAlvoService);
            PublicoAlvoComUsuarios(entity, publicoAlvoService);
        }

        #region [Regras de CRUD comuns a Add e Update]

        /// <summary>
        /// Renumbering of UsuarioIncluir lines runs first, then the existence of every referenced
        /// id, then the relation checks that load the same ids again to compare parents. All three
        /// only add inconsistencies; running context validation is left to the caller.
        /// </summary>
        private void ValidacoesCRUD(PublicoAlvoSimplificadoComRegras entity, Idioma idioma)
        {
            ValidacaoDaSingularidadeDasLinhas(entity);
            EntidadeDeReferenciaDeveSerValida(entity);
            ValidacaoDeRelacao(entity, idioma);
        }

        /// <summary>
        /// Flags any line (UsuarioIncluir excluded) that holds two rules of the same type, except
        /// PublicoAlvo and UsuarioExcluir, which may repeat. It also moves every UsuarioIncluir
        /// rule that shares its Linha with another UsuarioIncluir rule onto a fresh Linha of its
        /// own.
        /// </summary>
        private void ValidacaoDaSingularidadeDasLinhas(PublicoAlvoSimplificadoComRegras entity)
        {
            // A null Regras becomes an empty list so the queries below never see null. The entity
            // is changed even when there is nothing to validate.
            entity.Regras = entity.Regras ?? new List<RegraDePublicoAlvo>();

            // Only UsuarioIncluir groups with more than one rule are kept, and they are
            // materialised. A single UsuarioIncluir rule keeps its Linha.
            var regrasPeloIdDaLinha = entity.Regras
                .Where(regra => regra.Tipo == EnumTipoDeEntidade.UsuarioIncluir)
                .GroupBy(regra => regra.Linha)
                .Where(agrupamento => agrupamento.Count() > 1)
                .ToList();

            // Groups every rule except UsuarioIncluir by Linha, in order of first appearance.
            var regrasDeUsuariosIncluir = entity.Regras.Where(regra => regra.Tipo != EnumTipoDeEntidade.UsuarioIncluir).GroupBy(regra => regra.Linha);

            // indiceLinha is a 1-based position in that grouping order, not the Linha value. A
            // group with Linha 4 that appears first is reported as Linha[1].
            var indiceLinha = 0;
            foreach (var regrasDaLinha in regrasDeUsuariosIncluir)
            {
                indiceLinha++;

                var regrasPeloTipo = regrasDaLinha.GroupBy(regra => regra.Tipo);

                // Example: a line with two Cargo rules is reported, while a line with two
                // PublicoAlvo rules or two UsuarioExcluir rules is not.
                if (regrasPeloTipo.Any(agrupamento => agrupamento.Key != EnumTipoDeEntidade.PublicoAlvo && agrupamento.Key != EnumTipoDeEntidade.UsuarioExcluir && agrupamento.Count() > 1))
                {
                    AddInconsistency(new LgValidationException($"Linha[{indiceLinha}] possui regras com dois ou mais tipos iguais."));
                }
            }

            if (regrasPeloIdDaLinha.Any())
            {
                // Numbering continues after the largest Linha among the duplicated groups.
                // Example: UsuarioIncluir rules with Linha 2 (two rules) and Linha 5 (three rules)
                // start from 5. With the Linha 2 group first, its rules become 6 and 7 and the
                // others 8, 9 and 10, so each such rule ends on its own line.
                var proximoIdLinha = regrasPeloIdDaLinha.Max(agrupamento => agrupamento.Key);

                // regrasPeloIdDaLinha is materialized, so renumbering does not change the groups
                // visited by Count() and ElementAt(i).
                for (int i = 0; i < regrasPeloIdDaLinha.Count(); i++)
                {
                    var agrupamento = regrasPeloIdDaLinha.ElementAt(i);
                    foreach (var regraUsuarioIncluir in agrupamento)
                    {
                        regraUsuarioIncluir.Linha = ++proximoIdLinha;
                    }
                }
            }
        }

        // Valida se existem duas linhas iguais, sendo cada uma com duas ou mais regras, caso exista uma única regra, ela deve ser igual a todas as outras da primeira linha
        public void ValidacaoDuplicidadeNasLinhas(PublicoAlvoSimplificadoComRegras entity)
        {
            // Removes later lines that repeat an earlier line rule for rule, and UsuarioIncluir
            // rules that repeat the same Valor and TipoDeValor. entity.Regras is then replaced
            // with the kept lines in group order, followed by the surviving UsuarioIncluir rules.
            // Nothing is reported; duplicates are dropped silently.
            entity.Regras = entity.Regras ?? new List<RegraDePublicoAlvo>();

            var regrasFiltradas = new List<RegraDePublicoAlvo>();
            var regrasUsuariosIncluir = entity.Regras.Where(reg => reg.Tipo == EnumTipoDeEntidade.UsuarioIncluir);
            // This is a lazy query that is reassigned below when a duplicate line is removed.
            // Count and ElementAt then evaluate it against the filtered sequence.
            var regrasParaVerificarDuplicidade = entity.Regras.Where(reg => reg.Tipo != EnumTipoDeEntidade.UsuarioIncluir).GroupBy(regra => regra.Linha);

            for (int i = 0; i < regrasParaVerificarDuplicidade.Count(); i++)
            {
                var regrasDaLinha = regrasParaVerificarDuplicidade.ElementAt(i).ToList();

                // j is the size of the current line. Only later lines with the same rule count are
                // compared, because lines of different sizes cannot match rule for rule.
                for (int j = regrasDaLinha.Count(), proxIndex = i + 1, proximaLinha = regrasParaVerificarDuplicidade.Count(); proxIndex < proximaLinha; proxIndex++)
                {
                    var proximasRegrasDaLinha = regrasParaVerificarDuplicidade.ElementAt(proxIndex).ToList();
                    if (j == proximasRegrasDaLinha.Count())
                    {
                        int regraDuplicada = 0;
                        // Counts how many rules of the current line find an equal rule of the same
                        // Tipo in the candidate line, stopping at the first mismatch.
                        for (int k = 0; k < j; k++)
                        {
                            var regraAtual = regrasDaLinha.ElementAt(k);
                            // Only the first candidate rule of that Tipo is compared. A Tipo
                            // missing from the candidate is compared with an empty
                            // RegraDePublicoAlvo.
                            var regraDaLinhaDesejada = proximasRegrasDaLinha.Where(regraDoTipo => regraDoTipo.Tipo == regraAtual.Tipo).FirstOrDefault() ?? new RegraDePublicoAlvo();
                            var saoIguais = CompararRegras(regraAtual, regraDaLinhaDesejada);
                            if (saoIguais)
                            {
                                regraDuplicada++;
                                continue;
                            }
                            break;
                        }

                        if (regraDuplicada == j) // significa que as duas linhas são iguais, removemos a próxima
                        {
                            // The candidate group is filtered out by its Linha key, so the same
                            // position now holds the group that followed it, and proxIndex is
                            // stepped back to match. The break then ends the scan of candidates
                            // for this line.
                            var proximaLinhaDeRegras = regrasParaVerificarDuplicidade.ElementAt(proxIndex);
                            regrasParaVerificarDuplicidade = regrasParaVerificarDuplicidade.Where(linhaDeRegras => linhaDeRegras.Key != proximaLinhaDeRegras.Key);
                            proxIndex--;
                            break;
                        }
                        else // Se a linha é diferente da primeira, mesmo conendo o mesmo número de regras, verificamos a próxima linha
                            continue;
                    }
                }

                // Each line reached by i is kept. A removed duplicate is not reached because it
                // leaves the sequence before i gets to it.
                regrasFiltradas.AddRange(regrasDaLinha);
            }

            if (regrasUsuariosIncluir.Any())
            {
                // Groups by Valor and TipoDeValor and keeps the first rule of each group. The same
                // user id sent twice survives once, keeping the Linha and flags of its first
                // occurrence.
                var regrasUsuariosFiltradas = regrasUsuariosIncluir
                                                    .GroupBy(reg => new { reg.Valor, reg.TipoDeValor })
                                                    .Select(agrup => agrup.First());

                regrasFiltradas.AddRange(regrasUsuariosFiltradas);
            }

            entity.Regras = regrasFiltradas;
        }

        /// <summary>
        /// Two rules match when InscricaoAutomatica, Mandatorio, PublicoAlvoId, Tipo, TipoDeValor
        /// and Valor are all equal. Linha is not compared, which is what lets rules on different
        /// lines match. Valor is compared as exact text.
        /// </summary>
        private bool CompararRegras(RegraDePublicoAlvo regra1, RegraDePublicoAlvo regra2)
        {
            if (regra1.InscricaoAutomatica == regra2.InscricaoAutomatica &&
                regra1.Mandatorio == regra2.Mandatorio &&
                regra1.PublicoAlvoId == regra2.PublicoAlvoId &&
                regra1.Tipo == regra2.Tipo &&
                regra1.TipoDeValor == regra2.TipoDeValor &&
                regra1.Valor.Equals(regra2.Valor))
                return true;

            return false;
        }

        /// <summary>
        /// For each rule in a line, loads the referenced record by its parsed id and checks that
        /// the record's parent ids agree with any parent-type rules in the same line. For example,
        /// a Cidade rule is checked against Estado and Pais rules. A record that is not found, or a
        /// type without a case, produces no error. At most one inconsistency is raised per rule,
        /// naming the first parent that disagreed.
        /// </summary>
        private void ValidacaoDeRelacao(PublicoAlvoSimplificadoComRegras entity, Idioma idioma)
        {
            entity.Regras = entity.Regras ?? new List<RegraDePublicoAlvo>();

            var regrasSemUsuarioIncluir = entity.Regras.Where(regra => regra.Tipo != EnumTipoDeEntidade.UsuarioIncluir);
            var regrasPorLinha = regrasSemUsuarioIncluir.GroupBy(regra => regra.Linha);

            int indiceLinha = 0;
            foreach (var linha in regrasPorLinha)
            {
                indiceLinha++;
                foreach (var regra in linha)
                {
                    // RelacaoEhValida searches the whole line, including the rule being checked,
                    // for parent rules. Each rule starts with a fresh Relacao whose TipoDoPai is
                    // Nenhum.
                    var regrasMutaveis = linha.ToList();
                    var relacao = new Relacao();

                    // A non-numeric Valor leaves 0, so the lookup searches for id 0.
                    // EntidadeDeReferenciaDeveSerValida reports such values separately.
                    int valorDoIdDaRegra = 0;
                    int.TryParse(regra.Valor, out valorDoIdDaRegra);

                    switch (regra.Tipo)
                    {
                        case EnumTipoDeEntidade.Unidade:
                            var specUnidade = SpecFactory.Create<SpecFindById<Unidade>>(Service).DefineParameters(valorDoIdDaRegra);
                            var unidade = specUnidade.FirstOrDefault() as Unidade; // Valida se o Id da Unidade com o Id da Empresa é um relacionamento válido

                            if (unidade != null)
                            {
                                // Example: a Unidade rule with Valor "10" whose unit has IdEmpresa
                                // 3, in a line with an Empresa rule of Valor "4", yields EhValida
                                // false with TipoDoPai Empresa. The Cidade call then returns that
                                // result unchanged, so only the Empresa mismatch is reported.
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Empresa,
                                    unidade.IdEmpresa);

                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Cidade,
                                    unidade.IdCidade);
                            }

                            break;
                        case EnumTipoDeEntidade.Departamento:
                            var specDepartamento = SpecFactory.Create<SpecFindById<Departamento>>(Service).DefineParameters(valorDoIdDaRegra);
                            var departamento = specDepartamento.FirstOrDefault() as Departamento; // Valida se o Id do departamento com o Id da Empresa é um relacionamento válido

                            if (departamento != null)
                            {
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Empresa,
                                    departamento.IdEmpresa);
                            }

                            break;
                        case EnumTipoDeEntidade.NivelDeCargo:
                            var specNivelDeCargo = SpecFactory.Create<SpecFindById<NivelDeCargo>>(Service).DefineParameters(valorDoIdDaRegra);
                            var nivelCargo = specNivelDeCargo.FirstOrDefault() as NivelDeCargo; // Valida se o Id do nivel de cargo com o Id da Empresa é um relacionamento válido
                            if (nivelCargo != null)
                            {
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Empresa,
                                    nivelCargo.IdEmpresa);
                            }

                            break;
                        case EnumTipoDeEntidade.Cargo:
                            var specCargo = SpecFactory.Create<SpecFindById<Cargo>>(Service).DefineParameters(valorDoIdDaRegra);
                            var cargo = specCargo.FirstOrDefault() as Cargo; // Valida se o Id do cargo com o Id da Empresa e com o id do Nível do Cargo são válidos
                            if (cargo != null)
                            {
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Empresa,
                                    cargo.IdEmpresa);

                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.NivelDeCargo,
                                    cargo.IdEmpresaCargoNivel);
                            }
                            break;
                        case EnumTipoDeEntidade.Estado:
                            var specEstado = SpecFactory.Create<SpecFindById<Estado>>(Service).DefineParameters(valorDoIdDaRegra);
                            var estado = specEstado.FirstOrDefault() as Estado; // Valida se o Id do estado com o Id do País é um relacionamento válido
                            if (estado != null)
                            {
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Pais,
                                    estado.IdPais);
                            }
                            break;
                        case EnumTipoDeEntidade.Cidade:
                            var specCidade = SpecFactory.Create<SpecFindById<Cidade>>(Service).DefineParameters(valorDoIdDaRegra);
                            var cidade = specCidade.FirstOrDefault() as Cidade; // Valida se o Id do cidade com o Id do estado e do país é um relacionamento válido
                            if (cidade != null)
                            {
                                relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Estado,
                                    cidade.IdEstado);

                                // The city's state is loaded again to reach its country, so a
                                // Cidade rule is checked against both Estado and Pais rules in the
                                // line. If the state record is missing, only the Estado check
                                // applies.
                                var specEstadoCidade = SpecFactory.Create<SpecFindById<Estado>>(Service).DefineParameters(cidade.IdEstado);
                                var estadoCidade = specEstadoCidade.FirstOrDefault() as Estado;
                                if(estadoCidade != null)
                                {
                                    relacao = RelacaoEhValida(
                                    relacao,
                                    regrasMutaveis,
                                    EnumTipoDeEntidade.Pais,
                                    estadoCidade.IdPais);
                                }
                            }
                            break;
                        case EnumTipoDeEntidade.UsuarioExcluir:
                        #region [case EnumTipoDeEntidade.Usuario]
                            // Loads the user's basic data through a search spec filtered to this
                            // single id and idioma. The user's unit, country, company, department
                            // and position must each match any rule of that type in the line.
                            var specUsuario = SpecFactory.Create<UsuarioPorTermoSpec>(Service)
                                .DefinaPatametros("", new List<int>() { valorDoIdDaRegra }, null, true, EnumTipoStatus.Nenhum, null, null, null, null, null, null, null, null, null, idioma, null);

                            var vmUsuario = specUsuario.FirstOrDefault() as VMUsuarioBasico;

                            if (vmUsuario != null)
                            {
                                relacao = RelacaoEhValida(
                                        relacao,
                                        regrasMutaveis,
                                        EnumTipoDeEntidade.Unidade,
                                        vmUsuario.IdUnidade);
                                relacao = RelacaoEhValida(
                                        relacao,
                                        regrasMutaveis,
                                        EnumTipoDeEntidade.Pais,
                                        vmUsuario.IdPais);
                                relacao = RelacaoEhValida(
                                        relacao,
                                        regrasMutaveis,
                                        EnumTipoDeEntidade.Empresa,
                                        vmUsuario.IdEmpresa);
                                relacao = RelacaoEhValida(
                                        relacao,
                                        regrasMutaveis,
                                        EnumTipoDeEntidade.Departamento,
                                        vmUsuario.IdDepartamento);
                                relacao = RelacaoEhValida(
                                        relacao,
                                        regrasMutaveis,
                                        EnumTipoDeEntidade.Cargo,
                                        vmUsuario.IdCargo);
                            }
                            #endregion
                            break;
                    }
                    // A Relacao whose TipoDoPai is still Nenhum means no parent check ran, because
                    // the record was not found or the type has no case. Only a failed check
                    // against a named parent is reported, with the 1-based line position.
                    if (!relacao.EhValida && relacao.TipoDoPai != EnumTipoDeEntidade.Nenhum)
                    {
                        AddInconsistency(new LgValidationException($"Linha[{indiceLinha}]: Regra para {regra.Tipo.ToString()} não possui relação com {relacao.TipoDoPai.ToString()}"));
                    }
                }
            }
        }


        /// <summary>
        /// Checks that every identifier rule points to an existing record. Non-UsuarioIncluir rules
        /// are checked one by one, then all UsuarioIncluir ids in one batch lookup. Rules whose
        /// TipoDeValor is not Identificador are skipped entirely.
        /// </summary>
        private void EntidadeDeReferenciaDeveSerValida(PublicoAlvoSimplificadoComRegras entidade)
        {
            // indexRegra is 1-based and counts only the filtered rules, so it can differ from the
            // rule's position in Regras.
            var indexRegra = 0;
            entidade.Regras = entidade.Regras ?? new List<RegraDePublicoAlvo>();

            foreach (var regra in entidade.Regras.Where(reg => reg.Tipo != EnumTipoDeEntidade.UsuarioIncluir && reg.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador))
            {
                indexRegra++;

                var id = 0;
                ISpec filter = null;


                if (regra.Tipo == EnumTipoDeEntidade.Nenhum)
                {
                    AddInconsistency(new JsonIncorrectFieldValueLgValidationException($"regras[{indexRegra}].Tipo", regra.Tipo.ToString()));
                    continue;
                }

                // PerfilDeUsuario and Sexo are matched by text, so they may carry non-numeric
                // values. Every other type must parse as an int.
                if (!int.TryParse(regra.Valor, out id) && regra.Tipo != EnumTipoDeEntidade.PerfilDeUsuario && regra.Tipo != EnumTipoDeEntidade.Sexo) //Tratamos int e string, por enquanto.
                {
                    AddInconsistency(new JsonIncorrectFieldValueLgValidationException($"regras[{indexRegra}].Identificador", regra.Valor));
                    continue;
                }

                var exists = false;

                switch (regra.Tipo)
                {
                    case EnumTipoDeEntidade.Cargo:
                        filter = SpecFactory.Create<SpecFindById<Cargo>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Cidade:
                        filter = SpecFactory.Create<SpecFindById<Cidade>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Departamento:
                        filter = SpecFactory.Create<SpecFindById<Departamento>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Empresa:
                        filter = SpecFactory.Create<SpecFindById<Empresa>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Estado:
                        filter = SpecFactory.Create<SpecFindById<Estado>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.NivelDeCargo:
                        filter = SpecFactory.Create<SpecFindById<NivelDeCargo>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Pais:
                        filter = SpecFactory.Create<SpecFindById<Pais>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.PerfilDeUsuario:
                        // Lists all profiles and compares each Identificador with Valor, ignoring
                        // case. The result is handled here, so filter stays null.
                        var srv = ServiceExtension.GetServiceInstanceByServiceType(typeof(PerfilDeUsuarioService), SessionRequest) as PerfilDeUsuarioService;
                        if (!srv.List().Any(x => x.Identificador.Equals(regra.Valor, StringComparison.InvariantCultureIgnoreCase)))
                            AddInconsistency(new RecursoNaoEncontradoException(indexRegra.ToString(), regra.Tipo.ToString(), regra.Valor));
                        break;
                    case EnumTipoDeEntidade.PublicoAlvo:
                        filter = SpecFactory.Create<SpecFindById<PublicoAlvo>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Unidade:
                        filter = SpecFactory.Create<SpecFindById<Unidade>>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.UsuarioExcluir:
                        filter = SpecFactory.Create<UsuarioNomePorIdSpec>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.UsuarioIncluir:
                        filter = SpecFactory.Create<UsuarioNomePorIdSpec>(Service).DefineParameters(id);
                        break;
                    case EnumTipoDeEntidade.Sexo:
                        // Same text match, here against the Nome of each listed record, ignoring
                        // case.
                        var servSexo = ServiceExtension.GetServiceInstanceByServiceType(typeof(SexoService), SessionRequest) as SexoService;
                        if (!servSexo.List().Any(x => x.Nome.Equals(regra.Valor, StringComparison.InvariantCultureIgnoreCase)))
                            AddInconsistency(new RecursoNaoEncontradoException(indexRegra.ToString(), regra.Tipo.ToString(), regra.Valor));
                        break;
                    case EnumTipoDeEntidade.OrgaoResponsavel:
                        filter = SpecFactory.Create<SpecFindById<OrgaoResponsavel>>(Service).DefineParameters(id);
                        break;
                }

                // Sexo and PerfilDeUsuario were settled in the switch, and types without a case
                // leave filter null, so neither is checked here. exists is set to true when the
                // lookup finds nothing, and that adds the not-found inconsistency.
                if (regra.Tipo != EnumTipoDeEntidade.Sexo && regra.Tipo != EnumTipoDeEntidade.PerfilDeUsuario && filter != null)
                {
                    exists = !filter.Exists();

                    if (exists)
                        AddInconsistency(new RecursoNaoEncontradoException(indexRegra.ToString(), regra.Tipo.ToString(), regra.Valor));
                }
            }

            var regrasUsuario = entidade.Regras.Where(reg => reg.Tipo == EnumTipoDeEntidade.UsuarioIncluir && reg.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador).ToList();
            if (regrasUsuario.Any())
            {
                // UsuarioIncluir rules skipped the TryParse check above, so a non-numeric value is
                // reported here and left out of the lookup.
                var idsUsuariosIncluir = new List<int>();
                for (int r = 0; r < regrasUsuario.Count; r++)
                {
                    int idUsuario;
                    // The reported index r + 1 is the position among UsuarioIncluir identifier
                    // rules, not among all rules.
                    if (int.TryParse(regrasUsuario[r].Valor, out idUsuario))
                        idsUsuariosIncluir.Add(idUsuario);
                    else
                        AddInconsistency(new JsonIncorrectFieldValueLgValidationException($"regras[{r + 1}].Identificador", regrasUsuario[r].Valor));
                }

                // One query returns the ids that exist, and Except yields the requested ids
                // missing from that result, each once even if it was sent twice. Example:
                // requesting 5, 8, 8 and 11 when 5 and 11 exist gives one error, for 8.
                var filterUsuarios = SpecFactory.Create<UsuarioExistenteIdPorIdsSpec>(Service);
                filterUsuarios.DefineParameters(idsUsuariosIncluir);

                var usuariosExistentes = filterUsuarios.List(new LgPagination(0, true, int.MaxValue)) as IEnumerable<int>;
                var usuariosIncluirInexistentes = idsUsuariosIncluir.Except(usuariosExistentes);

                // i is the 0-based position in the list of missing ids, not the rule's index.
                for (int i = 0, proximaRegra = usuariosIncluirInexistentes.Count(); i < proximaRegra; i++)
                    AddInconsistency(new RecursoNaoEncontradoException(i.ToString(), EnumTipoDeEntidade.UsuarioIncluir.ToString(), usuariosIncluirInexistentes.ElementAt(i).ToString()));
            }
        }

        /// <summary>
        /// Runs only when IdPai is set and non-zero. A parent that cannot be found adds
        /// EntityNotFound and runs context validation. A record that names itself as parent adds
        /// RecursoInvalido with its Id and IdentificadorCliente and runs context validation.
        /// </summary>
        private void PaiDoPublicoAlvoDeveSerValido(PublicoAlvoSimplificadoComRegras entidade)
        {
            if (entidade.IdPai.HasValue && entidade.IdPai != 0)
            {
                var entidadePai = Service.Find(new PublicoAlvo { Id = entidade.IdPai.GetValueOrDefault() }, true);

                ValideEntidadeNaoEncontrada(entidadePai, entidade.IdPai.GetValueOrDefault());

                if (entidade.Id == entidade.IdPai.GetValueOrDefault())
                {
                    AddInconsistency(new RecursoInvalidoException(new[] { entidade.Id.ToString(), entidade.IdentificadorCliente }));
                    base.RunTheContextValidation();
                }
            }
        }

        /// <summary>
        /// Compares one parent type. If relacao has already failed against a named parent, it is
        /// returned as is, so the first mismatch wins. Otherwise, when idDoPai has a value and the
        /// line has an identifier rule of tipoPai, the result is valid only if that rule's Valor
        /// equals idDoPai as text. With no such rule, or a null idDoPai, the result is valid. Every
        /// new result carries tipoPai.
        /// </summary>
        private Relacao RelacaoEhValida(Relacao relacao, IEnumerable<RegraDePublicoAlvo> linha, EnumTipoDeEntidade tipoPai, int? idDoPai)
        {
            if (relacao != null && !relacao.EhValida && relacao.TipoDoPai != EnumTipoDeEntidade.Nenhum)
                return relacao;

            var regraValida = new RegraDePublicoAlvo();

            if (idDoPai.HasValue)
            {
                regraValida = linha.FirstOrDefault(regra => regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador && regra.Tipo == tipoPai);

                if (regraValida != null)
                    return new Relacao { EhValida = regraValida.Valor == idDoPai.ToString(), TipoDoPai = tipoPai };
            }

            return new Relacao { EhValida = true, TipoDoPai = tipoPai };
        }

        #region[Sub Class Relacao]
        /// <summary>
        /// Result of a parent check. The default, EhValida false with TipoDoPai Nenhum, means no
        /// check has run, and both ValidacaoDeRelacao and RelacaoEhValida treat it as not failed.
        /// </summary>
        protected class Relacao
        {
            public bool EhValida { get; set; }
            public EnumTipoDeEntidade TipoDoPai { get; set; }


            public Relacao()
            {
                EhValida = false;
                TipoDoPai = EnumTipoDeEntidade.Nenhum;
            }
        }
        #endregion
        #endregion
    }
}
