/*
 * Creates, edits, deletes and reprocesses target audiences (PublicoAlvo). Each audience has a
 * parent link, a Hierarquia path, a set of rules and an optional tie to a content item such as a
 * course, trail, FAQ or prize. Writes go through Validation, the base repository methods and the
 * rule and translation services. They end in TratamentosFinais, which either runs user selection
 * through SeletorService at once or records operations through OperacoesService for later
 * processing, depending on the NovoProcessamentoPA setting read in the constructor. The Gravar*
 * methods rebuild or extend a content item's restricted-for, indicated-for, automatic-enrollment
 * and trail-membership rows from an audience and its rules that name other audiences. Scheduled
 * entry points rerun selection in bulk, and several steps use Dapper and raw SQL on the
 * SQLServerConn connection string.
 */
using Dapper;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using LgModel;
using LgEnumeradores;
using LgEspecificacoes;
using LgFabricas;
using LgValidation;
using LgVModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.enumerador.Enumeradores;
using br.ixvanor.produto.lms.dominio.Servicos;
using selsalio.infraestrutura.Escopos.LevantamentoNecessidade;
namespace LgService
{
    /// <summary>
    /// Service for PublicoAlvo built on LgFullService. It uses the base CreateSpec, Find, List,
    /// Add, Update, Remove and SaveChanges together with the other services it calls, such as
    /// RegraDePublicoAlvoService, UsuarioPublicoAlvoService and OperacoesService. Public and
    /// internal members are the entry points. The private region holds the lookups, the visibility
    /// and selection steps and the direct SQL.
    /// </summary>
    public class PublicoAlvoService : LgFullService<PublicoAlvo>
    {
        /// <summary>
        /// Typed view of the base validator. Every member here assumes it is a
        /// PublicoAlvoValidation, because the as cast gives null for any other type.
        /// </summary>
        public PublicoAlvoValidation Validation
        {
            get { return base.Validation as PublicoAlvoValidation; }
        }
        /// <summary>
        /// Language passed to Validation.Add, Update and UpdateRegras: the current language, or the
        /// default one when no current language is set. It is evaluated on every access, so each
        /// use calls IdiomaService again.
        /// </summary>
        private LgEntidades.Idioma Idioma {
            get
            {
                return IdiomaService.ObterIdiomaCorrente() ?? IdiomaService.ObterIdiomaPadrao();
            }
        }
        /// <summary>
        /// Switch for the newer processing path, set once per instance by the constructor. When
        /// true, TratamentosFinais queues work (V2) instead of running selection inline (V1),
        /// Editar skips the RotinasEstaExecutando call, Atualizar reruns only the final steps, and
        /// GravarUsuariosTrilha does nothing.
        /// </summary>
        private bool _novoProcessamentoPA = false;

        public PublicoAlvoService()
        {
            // BuscarChave already lowercases the value, so 'true' in any casing in the
            // Configuracao row turns the switch on. A missing key returns null and leaves it off.
            // Each new instance reads the table once.
            var chave = BuscarChave("NovoProcessamentoPA");
            _novoProcessamentoPA = !String.IsNullOrWhiteSpace(chave) && chave.ToLower().Equals("true");
        }

        /// <summary>
        /// Looks the audience up by Id only. considereId and every other field of the argument are
        /// ignored. Returns null when no row matches, and a null argument throws when entity.Id is
        /// read.
        /// </summary>
        public override PublicoAlvo Find(PublicoAlvo entity, bool considereId = true)
        {
            var spec = CreateSpec<SpecFindById<PublicoAlvo>>();

            spec.DefineParameters(entity.Id);

            return FirstOrDefault(spec);
        }

        /// <summary>
        /// Projects the given audience ids into IdHierarquia rows through
        /// PublicoAlvoIdHierarquiaPorIdSpec, paged with PaginacaoMaxima, and copies them into a new
        /// list.
        /// </summary>
        public List<IdHierarquia> ObterPublicoAlvoHierarquia(List<int> idsPublicoAlvo)
        {
            var result = new List<IdHierarquia>();
            var spec = CreateSpec<PublicoAlvoIdHierarquiaPorIdSpec>()
                .DefineParameters(idsPublicoAlvo);
            var ps = base.ListSelect<IdHierarquia>(spec, PaginacaoMaxima);
            result.AddRange(ps);

            return result;
        }

        /// <summary>
        /// Walks up the IdPai chain recursively and returns the ids from the topmost ancestor down
        /// to the given one. Example: 7 has parent 3, and 3 has no parent. The call for 7 recurses
        /// into 3, which returns [3], then appends 7, giving [3, 7]. A null id compares false with
        /// 0, so it gives an empty list, as does a non-positive id. Every id in the chain must
        /// exist, because the found record is dereferenced.
        /// </summary>
        public List<int> ObterPublicosAlvoSuperiores(int? idPublicoAlvo)
        {
            var result = new List<int>();

            if (idPublicoAlvo > 0)
            {
                var publicoAlvo = Find(new PublicoAlvo { Id = idPublicoAlvo.Value });

                if (publicoAlvo.IdPai.HasValue)
                {
                    var pas = ObterPublicosAlvoSuperiores(publicoAlvo.IdPai);
                    result.AddRange(pas);
                }

                // Appended after the recursive call so that ancestors come first in the list.
                result.Add(idPublicoAlvo.Value);
            }

            return result;
        }

        /// <summary>
        /// Loads the audience, then lists every record that PublicoAlvoPorHierarquiaSpec matches
        /// for its Hierarquia value. An unknown id gives an empty list. The pagination is built
        /// with int.MaxValue as its last argument instead of PaginacaoMaxima.
        /// </summary>
        public List<PublicoAlvo> ObterPublicosAlvoInferiores(int idPublicoAlvo)
        {
            var result = new List<PublicoAlvo>();

            var spec = CreateSpec<SpecFindById<PublicoAlvo>>();
            spec.DefineParameters(idPublicoAlvo);
            var model = FirstOrDefault(spec);

            if (model != null)
            {
                var specLike = CreateSpec<PublicoAlvoPorHierarquiaSpec>()
                    .DefineParameters(model.Hierarquia);

                var pas = List(specLike, new LgPagination(0, true, int.MaxValue));
                result.AddRange(pas);
            }

            return result;
        }

        /// <summary>
        /// Same lookup as ObterPublicosAlvoInferiores, but each matched record is projected with
        /// its rules into PublicoAlvoSimplificadoComRegras through
        /// PublicoAlvoComRegrasPorHierarquiaSpec.
        /// </summary>
        public List<PublicoAlvoSimplificadoComRegras> ObterPublicosAlvoInferioresComRegras(int idPublicoAlvo)
        {
            var result = new List<PublicoAlvoSimplificadoComRegras>();

            var spec = CreateSpec<SpecFindById<PublicoAlvo>>();
            spec.DefineParameters(idPublicoAlvo);
            var model = FirstOrDefault(spec);

            if (model != null)
            {
                var specLike = CreateSpec<PublicoAlvoComRegrasPorHierarquiaSpec>();
                specLike.DefineParameters(model.Hierarquia);
                var pas = base.ListSelect<PublicoAlvoSimplificadoComRegras>(specLike, new LgPagination(0, true, int.MaxValue));
                result.AddRange(pas);
            }

            return result;
        }

        /// <summary>
        /// Soft delete. It validates the removal, recurses into every direct child found by
        /// PublicoAlvoPorIdPaiSpec, then sets Excluido and updates. Children are handled before
        /// their parent, so a tree 3 → 7 → 10 is marked 10, then 7, then 3. The id must exist,
        /// because the found entity is dereferenced.
        /// </summary>
        public PublicoAlvo Remocao(int id)
        {
            var entity = Find(new PublicoAlvo { Id = id }, true);

            Validation.Remove(entity, PublicoAlvoService);

            var spec = CreateSpec<PublicoAlvoPorIdPaiSpec>()
                .DefineParameters(entity.Id);

            var list = List(spec, new LgPagination(0, true, int.MaxValue));

            foreach (var publicoAlvo in list)
            {
                Remocao(publicoAlvo.Id);
            }

            entity.Excluido = true;
            entity = Update(entity);

            return entity;
        }

        /// <summary>
        /// Soft-deletes every audience attached to one content item. For each, the
        /// UsuarioPublicoAlvo rows still open (DataFinal null) anywhere in its Hierarquia subtree
        /// go to FinalizarUsuarios before Excluido is set. The result is always true.
        /// </summary>
        public bool RemocaoPorConteudo(int idConteudo, EnumTipoConteudoParaOperacao tipoConteudo)
        {
            var spec = CreateSpec<PublicoAlvoPorConteudoSpec>().DefinaPatametros(idConteudo, tipoConteudo);
            var publicosDoConteudo = List(spec, PaginacaoMaxima);

            foreach(var publicoDoConteudo in publicosDoConteudo)
            {
                var usuarios = ObterUsuariosPublicoAlvo(publicoDoConteudo);
                if (usuarios != null && usuarios.Any())
                {
                    // These are the Id values of UsuarioPublicoAlvo rows from
                    // ObterUsuariosPublicoAlvo, not the users' own ids.
                    var idsUsuarioPublicoAlvo = usuarios.Select(usuario => (int)usuario.Id);
                    UsuarioPublicoAlvoService.FinalizarUsuarios(idsUsuarioPublicoAlvo, 0, false);
                }
                publicoDoConteudo.Excluido = true;
                Update(publicoDoConteudo);
            }

            var retorno = true;

            return retorno;
        }

        /// <summary>
        /// Hard delete, unlike Remocao. It removes the audience's rules and user links, then the
        /// content link rows that point at it, chosen by TipoDeConteudo. It then re-parents its
        /// children and finally removes the record itself. Content types without a case in the
        /// switch get no link cleanup here.
        /// </summary>
        public PublicoAlvo DeletarRegistro(int id)
        {
            var entity = Find(new PublicoAlvo { Id = id }, true);

            Validation.Remove(entity, PublicoAlvoService);

            var specRP = CreateSpec<RegraPublicoAlvoPorPublicoAlvoSpec>().DefinaParametros(entity.Id);

            RegraDePublicoAlvoService.RemoveRange(specRP);

            var specUS = CreateSpec<UsuarioPublicoAlvoPorPublicoAlvoSpec>().DefinaParametros(entity.Id);

            UsuarioPublicoAlvoService.RemoveRange(specUS);

            // Each branch removes rows by audience id. For courses, the indicated-for rows are
            // matched on both ConteudoId and the audience id.
            switch (entity.TipoDeConteudo)
            {
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    ConteudoRestritoParaService.RemoveRange(CreateSpec<ConteudoBaseRestritoParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    break;
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:
                    CursoRestritoParaService.RemoveRange(CreateSpec<CursoRestritoParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    CursoIndicadoParaService.RemoveRange(CreateSpec<CursoIndicadoParaPorCursoEPublicoAlvoSpec>().DefineParameters(entity.ConteudoId, entity.Id));
                    break;
                case EnumTipoConteudoParaOperacao.Faq:
                    FaqRestritoParaService.RemoveRange(CreateSpec<FaqRestritoParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    break;
                case EnumTipoConteudoParaOperacao.Premio:
                    PremioRestritoParaService.RemoveRange(CreateSpec<PremioRestritoParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    break;
                case EnumTipoConteudoParaOperacao.Trilhas:
                    TrilhaRestritaParaService.RemoveRange(CreateSpec<TrilhaRestritaParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    TrilhaEmpresaIndicadoParaService.RemoveRange(CreateSpec<TrilhaEmpresaIndicadoParaPorIdPublicoAlvoSpec>().DefineParameters(entity.Id));
                    break;
            }

            // Runs before Remove so the children are moved to this audience's own parent while its
            // IdPai is still known; otherwise they would keep pointing at a removed id.
            AtualizarPaiDosFilhosDoPublicoAlvo(entity);
            entity = Remove(entity);

            return entity;
        }

        /// <summary>
        /// Full read for editing. It loads the audience with its rules and fails through
        /// ValideEntidadeNaoEncontrada when the audience is absent. It then adds the content's
        /// visibility, turns Sexo and PerfilDeUsuario rule values from ids into names and
        /// identifiers, and fills the display fields of each rule through ObterResources.
        /// </summary>
        public PublicoAlvoSimplificadoComRegras Consulta(int id)
        {
            var spec = CreateSpec<PublicoAlvoComRegrasSpec>().DefinaPatametros(id);
            var entity = FirstOrDefaultSelect<PublicoAlvoSimplificadoComRegras>(spec);

            Validation.ValideEntidadeNaoEncontrada(entity, id);

            entity.Regras = entity.Regras;
            entity.Visibilidade = ConteudoService.ObterVisibilidadeDoConteudo(entity.TipoDeConteudo, entity.ConteudoId);
            // Must come before ObterResources, whose Sexo and PerfilDeUsuario lookups match on
            // name and identifier, not on the numeric id.
            ObterIdentificadoresRegrasSexoEPerfil(entity.Regras);
            ObterResources(entity);

            return entity;
        }

        /// <summary>
        /// Lighter read without rules. It does the same not-found check and visibility lookup, and
        /// sets Regras to an empty list so callers always get a non-null collection.
        /// </summary>
        public PublicoAlvoSimplificadoComRegras ConsultarDadosGerais(int id)
        {
            var spec = CreateSpec<PublicoAlvoGeralPorIdSpec>().DefinaPatametros(id);
            var entity = FirstOrDefaultSelect<PublicoAlvoSimplificadoComRegras>(spec);

            Validation.ValideEntidadeNaoEncontrada(entity, id);

            entity.Visibilidade = ConteudoService.ObterVisibilidadeDoConteudo(entity.TipoDeConteudo, entity.ConteudoId);
            entity.Regras = new List<RegraDePublicoAlvo>();

            return entity;
        }

        /// <summary>
        /// Public entry around the private selection overload. Outside mocked tests it calls
        /// RotinasEstaExecutando first, and afterwards runs ExecuteTarefasAssincronas with user 0.
        /// </summary>
        public void ExecutarAlgoritmoSelecaoUsuarios(PublicoAlvo publicoAlvo, bool usuarioConfirmouPermissaoParaManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            if (!testeMockado)
            {
                this.OperacoesService.RotinasEstaExecutando();
            }

            // This three-argument call binds to the private overload, not to this method. C#
            // prefers the candidate that needs no default arguments, so there is no recursion
            // here.
            ExecutarAlgoritmoSelecaoUsuarios(publicoAlvo, usuarioConfirmouPermissaoParaManterVisibilidade, idUsuarioLogado);

            if (!testeMockado)
            {
                ExecuteTarefasAssincronas(publicoAlvo, 0);
            }
        }

        internal object Editar(PublicoAlvoSimplificadoComRegras entidade, bool deveExecutarRotinas = true, bool deveAtualizarRegras = true, bool usuarioConfirmouManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            // Skipped in mocked tests and under the new processing path.
            if (!testeMockado && !_novoProcessamentoPA)
            {
                this.OperacoesService.RotinasEstaExecutando();
            }

            var publicoAlvo = Find(new PublicoAlvo { Id = entidade.Id }, true);

            Validation.ValideEntidadeNaoEncontrada(publicoAlvo, entidade.Id);
            // Kept because Converta overwrites PossuiRegras from the incoming rules. When rules
            // are not being updated, the old flag is put back a few lines below.
            var possuiaRegras = publicoAlvo.PossuiRegras;

            Converta(entidade, publicoAlvo);
            var regras = entidade.Regras.ToArray();

            // Example: deveAtualizarRegras is false, the stored flag is true and the request has
            // no rules. Converta sets false, and this line restores true.
            publicoAlvo.PossuiRegras = deveAtualizarRegras ? regras.Any() : possuiaRegras;

            if (deveAtualizarRegras)
            {
                entidade.Regras = entidade.Regras ?? new List<RegraDePublicoAlvo>();
                // Normalised before the comparison so that Sexo and PerfilDeUsuario values have
                // the form that Cadastro and earlier edits stored.
                ObterIdentificadoresRegrasSexoEPerfil(entidade.Regras);

                foreach (var regra in entidade.Regras)
                {
                    // Id 0 makes each rule an insert if the set is replaced, and PublicoAlvoId
                    // ties it to this audience.
                    regra.Id = 0;
                    regra.PublicoAlvoId = entidade.Id;
                }

                Validation.ValidacaoDuplicidadeNasLinhas(entidade);

                var regrasAtuaisSpec = CreateSpec<RegraPublicoAlvoPorPublicoAlvoSpec>();
                regrasAtuaisSpec.DefinaParametros(publicoAlvo.Id);

                // The stored rules, read once for the comparison below. The same spec later drives
                // RemoveRange.
                var regrasAtuais = RegraDePublicoAlvoService.List(regrasAtuaisSpec, PaginacaoMaxima);

                // Set when any check below finds a difference. While it stays false, no rule is
                // rewritten and no rule audit is written.
                var alterouRegra = false;

                #region Caso ele tenha removido uma hierarquia
                // A different number of rules with ConsiderarHierarquia on counts as a change.
                // Example: one such rule stored and none in the request gives 0 against 1.
                var alterouHierarquiaRegra = false;
                var hierarquiasRegrasAtuais = entidade.Regras.Where(c => c.ConsiderarHierarquia);
                var hierarquiasRegrasBanco = regrasAtuais.Where(c => c.ConsiderarHierarquia);

                if (hierarquiasRegrasAtuais.Count() != hierarquiasRegrasBanco.Count())
                {
                    alterouHierarquiaRegra = true;
                }
                else if (hierarquiasRegrasAtuais.Count() > 0)
                {
                    foreach (var item in hierarquiasRegrasAtuais)
                    {
                        if (hierarquiasRegrasBanco.Where(c => c.Valor == item.Valor && c.ConsiderarHierarquia != item.ConsiderarHierarquia).Count() > 0)
                        {
                            alterouHierarquiaRegra = true;
                        }
                    }
                }
                else if (hierarquiasRegrasBanco.Count() > 0)
                {
                    foreach (var item in hierarquiasRegrasBanco)
                    {
                        if (hierarquiasRegrasAtuais.Where(c => c.Valor == item.Valor && c.ConsiderarHierarquia != item.ConsiderarHierarquia).Count() > 0)
                        {
                            alterouHierarquiaRegra = true;
                        }
                    }
                }
                #endregion

                // A different total count is a change. When the totals match, the grouped checks
                // below only look up incoming groups among the stored ones. That is enough: with
                // equal totals and every incoming group matched by a stored group of the same
                // size, any stored group absent from the request would leave the sizes short and
                // be caught.
                if (entidade.Regras.Count() != regrasAtuais.Count() || alterouHierarquiaRegra)
                {
                    alterouRegra = true;
                }
                else
                {
                    // Every rule except user inclusions by identifier is grouped on all the fields
                    // that define it, so duplicates count. Example: two incoming
                    // Cargo/Identificador/'5' rules against one stored give group sizes 2 and 1,
                    // which is a change.
                    var agrupamentos = entidade.Regras
                        .Where(regra => regra.Tipo != EnumTipoDeEntidade.UsuarioIncluir || regra.TipoDeValor != EnumTipoDeValorDePublicoAlvo.Identificador)
                        .GroupBy(regra => new { regra.Tipo, regra.TipoDeValor, regra.Valor, regra.Mandatorio, regra.InscricaoAutomatica });

                    var agrupamentosBanco = regrasAtuais
                        .Where(regra => regra.Tipo != EnumTipoDeEntidade.UsuarioIncluir || regra.TipoDeValor != EnumTipoDeValorDePublicoAlvo.Identificador)
                        .GroupBy(regra => new { regra.Tipo, regra.TipoDeValor, regra.Valor, regra.Mandatorio, regra.InscricaoAutomatica });

                    foreach (var agrupamento in agrupamentos)
                    {
                        var agrupamentoBanco = agrupamentosBanco.FirstOrDefault(agrupBanco => agrupBanco.Key.Tipo == agrupamento.Key.Tipo
                                                                                && agrupBanco.Key.TipoDeValor == agrupamento.Key.TipoDeValor
                                                                                && agrupBanco.Key.Valor == agrupamento.Key.Valor
                                                                                && agrupBanco.Key.Mandatorio == agrupamento.Key.Mandatorio
                                                                                && agrupBanco.Key.InscricaoAutomatica == agrupamento.Key.InscricaoAutomatica);

                        // A missing stored group with the same key, or one of a different size,
                        // marks a change and stops the scan.
                        if (agrupamentoBanco == null || agrupamento.Count() != agrupamentoBanco.Count())
                        {
                            alterouRegra = true;
                            break;
                        }
                    }
                }

                // User inclusions by identifier are compared separately. Their key leaves out Tipo
                // and TipoDeValor because the filter fixes both.
                if (!alterouRegra)
                {
                    var agrupamentosUsuarios = entidade.Regras
                        .Where(regra => regra.Tipo == EnumTipoDeEntidade.UsuarioIncluir && regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador)
                        .GroupBy(regra => new { regra.Valor, regra.Mandatorio, regra.InscricaoAutomatica });

                    var agrupamentosUsuariosBanco = regrasAtuais
                        .Where(regra => regra.Tipo == EnumTipoDeEntidade.UsuarioIncluir && regra.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador)
                        .GroupBy(regra => new { regra.Valor, regra.Mandatorio, regra.InscricaoAutomatica });

                    foreach (var agrupamento in agrupamentosUsuarios)
                    {
                        var agrupamentoBanco = agrupamentosUsuariosBanco.FirstOrDefault(agrupBanco => agrupBanco.Key.Valor == agrupamento.Key.Valor
                                                                                        && agrupBanco.Key.Mandatorio == agrupamento.Key.Mandatorio
                                                                                        && agrupBanco.Key.InscricaoAutomatica == agrupamento.Key.InscricaoAutomatica);

                        if (agrupamentoBanco == null || agrupamento.Count() != agrupamentoBanco.Count())
                        {
                            alterouRegra = true;
                            break;
                        }
                    }
                }

                // Replace-all. It validates the new set, deletes every stored rule through the
                // spec used to read them, and inserts the incoming rules with Id 0.
                if (alterouRegra)
                {
                    regras = entidade.Regras.ToArray();

                    Validation.UpdateRegras(entidade, PublicoAlvoService, Idioma);

                    RegraDePublicoAlvoService.RemoveRange(regrasAtuaisSpec);
                    RegraDePublicoAlvoService.AddRange(regras);

                    if (!testeMockado)
                    {
                        // Rule replacement has its own audit action. The general Alteracao entry
                        // below is written only when rules were not part of the edit.
                        LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo, TipoConteudoAuditado.PublicoAlvo, publicoAlvo.Id, AcoesAuditoria.AlteracaoRegras, idUsuarioLogado, "");
                    }
                }
            }

            Validation.Update(entidade, PublicoAlvoService, Idioma);

            Update(publicoAlvo);

            // Stores the client identifier as the audience name in the default language, whatever
            // the current language is.
            var publicoAlvoTraducao = new PublicoAlvoTraducao
            {
                IdPublicoAlvo = publicoAlvo.Id,
                IdIdioma = IdiomaService.ObterIdiomaPadrao().Id,
                Nome = entidade.IdentificadorCliente
            };

            PublicoAlvoTraducaoService.Atualizacao(publicoAlvoTraducao);
            // One save covers the record, the replaced rules and the translation before the final
            // steps run.
            SaveChanges();

            // When deveAtualizarRegras is true and no rule changed, no audit entry is written at
            // all.
            if (!deveAtualizarRegras && !testeMockado)
            {
                LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo, TipoConteudoAuditado.PublicoAlvo, publicoAlvo.Id, AcoesAuditoria.Alteracao, idUsuarioLogado, "");
            }

            // Hands over to the inline (V1) or queued (V2) follow-up steps, chosen by
            // _novoProcessamentoPA.
            TratamentosFinais(entidade, publicoAlvo, deveExecutarRotinas, deveAtualizarRegras, usuarioConfirmouManterVisibilidade, idUsuarioLogado, testeMockado);

            return true;
        }

        /// <summary>
        /// Reruns only the post-save steps for an existing audience. Under the new path it reloads
        /// the record and calls TratamentosFinais. Otherwise it runs the private selection overload
        /// on a stub that carries only the Id. Because that stub has ConteudoId 0, the selection
        /// step also collects the audiences linked to this one whenever the selector returns
        /// non-zero.
        /// </summary>
        internal object Atualizar(PublicoAlvoSimplificadoComRegras entidade, bool deveExecutarRotinas = true, bool deveAtualizarRegras = true, bool usuarioConfirmouManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            if (_novoProcessamentoPA)
            {
                var publicoAlvo = Find(new PublicoAlvo { Id = entidade.Id }, true);

                Validation.ValideEntidadeNaoEncontrada(publicoAlvo, entidade.Id);

                TratamentosFinais(entidade, publicoAlvo, deveExecutarRotinas, deveAtualizarRegras, usuarioConfirmouManterVisibilidade, idUsuarioLogado, testeMockado);
            }
            else
            {
                // Binds to the private overload for the same reason as the call in the public
                // ExecutarAlgoritmoSelecaoUsuarios.
                ExecutarAlgoritmoSelecaoUsuarios(new PublicoAlvo { Id = entidade.Id }, usuarioConfirmouManterVisibilidade, idUsuarioLogado);
            }

            return true;
        }

        /// <summary>
        /// Creates an audience with its rules. It normalises the rules, validates, copies the
        /// fields onto a new PublicoAlvo and adds it with its translation. It then adds the rules,
        /// saves, audits the insertion and runs TratamentosFinais with rule processing on. Returns
        /// the added entity.
        /// </summary>
        internal object Cadastro(PublicoAlvoSimplificadoComRegras entidade, bool deveExecutarRotinas = true, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            // Only audiences not tied to any content pass true to the PublicoAlvo constructor.
            var verificarHierarquia = (entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Nenhum);
            var publicoAlvo = new PublicoAlvo(verificarHierarquia);

            entidade.Regras = entidade.Regras ?? new List<RegraDePublicoAlvo>();
            ObterIdentificadoresRegrasSexoEPerfil(entidade.Regras);

            Validation.Add(entidade, Idioma);

            Converta(entidade, publicoAlvo);

            var publicoAlvoCadastrado = Add(publicoAlvo);

            var traducao = PublicoAlvoTraducaoService
                        .Cadastro(publicoAlvo) as PublicoAlvoTraducao;

            var regras = entidade.Regras.ToArray();

            foreach (var regra in regras)
            {
                // Rules point at the new record through the navigation property. Id 0 makes each
                // one an insert even when the request carried ids.
                regra.PublicoAlvo = publicoAlvoCadastrado;
                regra.Id = 0;
            }

            RegraDePublicoAlvoService.AddRange(regras);

            // One save covers the audience, its translation and its rules before the audit and the
            // final steps.
            SaveChanges();

            if (!testeMockado)
            {
                LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo,
                    TipoConteudoAuditado.PublicoAlvo, publicoAlvo.Id, AcoesAuditoria.Insercao, idUsuarioLogado, "");
            }

            // Here rules are always treated as updated, and keeping visibility is never requested.
            TratamentosFinais(entidade, publicoAlvoCadastrado, deveExecutarRotinas, true, false, idUsuarioLogado, testeMockado);

            return publicoAlvoCadastrado;
        }

        /// <summary>
        /// Reprocesses audiences after a content edit, driven by a ParametrosDeExecucaoOperacao.
        /// Observacao selects the mode. A blank value reruns full selection for every audience of
        /// the content. A single id or a JSON payload names the audiences to reprocess directly
        /// through SeletorService. Each processed audience also goes through GravarUsuariosTrilha.
        /// </summary>
        public void ProcessamentoDePublicoAlvoPosEdicaoDeConteudo(ParametrosDeExecucaoOperacao parametros)
        {
            var publicosAlvos = new List<PublicoAlvo>();

            // For access groups and forum subtopics, Observacao holds the audience id itself. A
            // non-numeric value leaves 0, so the lookup is made for id 0.
            if (parametros.TipoDeConteudo == EnumTipoConteudoParaOperacao.GrupoAcesso || parametros.TipoDeConteudo == EnumTipoConteudoParaOperacao.ForumSubtema)
            {
                var id = 0;
                int.TryParse(parametros.Observacao, out id);
                var spec = CreateSpec<SpecFindById<PublicoAlvo>>();
                spec.DefineParameters(id);
                publicosAlvos = List(spec);
            }
            else
            {
                var spec = CreateSpec<PublicoAlvoPorConteudoSpec>()
                           .DefinaPatametros(parametros.IdDoConteudo, parametros.TipoDeConteudo);

                publicosAlvos = List(spec, new LgPagination(0, true, int.MaxValue));
            }

            // Blank Observacao runs the private selection overload, which can also queue
            // linked-audience and enrollment tasks, for each audience, and then returns.
            // ExecuteTarefasAssincronas sets no Observacao on the operations it sends.
            if (string.IsNullOrWhiteSpace(parametros.Observacao))
            {
                foreach (var publicoAlvo in publicosAlvos)
                {
                    // A null IdUsuarioLogado is passed on as 0.
                    ExecutarAlgoritmoSelecaoUsuarios(publicoAlvo, false, parametros.IdUsuarioLogado ?? 0);
                    GravarUsuariosTrilha(publicoAlvo, parametros.IdDoConteudo, parametros.TipoDeConteudo);
                }

                return;
            }

            List<int> idsPublicoAlvo = new List<int>();

            // A comma means the JSON written by GravarEventoAlgoritmoDeSelecaoVinculados, whose
            // two properties are always separated by one. A single id such as '42', as written by
            // GravarAlgoritmoDeSelecaoDeUsuarios, has no comma. Example: {"IdsPublicoAlvo": "3,8",
            // "DeveManterVisibilidade": false} splits into several parts and is deserialized, and
            // its IdsPublicoAlvo gives [3, 8].
            var idsPas = parametros.Observacao.Split(',');

            if (idsPas.Length > 1)
            {
                var parametrosSelecao = JsonConvert.DeserializeObject<ParametrosAlgoritmoSelecao>(parametros.Observacao);
                var ids = parametrosSelecao.IdsPublicoAlvo.Split(',');

                // int.Parse throws on any entry that is not a number.
                int[] idsPa = ids.Select(int.Parse).ToArray();

                idsPublicoAlvo = idsPa.ToList();
            }
            else
            {
                int[] idsPa = idsPas.Select(int.Parse).ToArray();
                idsPublicoAlvo = idsPa.ToList();
            }

            if (idsPublicoAlvo.Count() > 0)
            {
                // The records found for the ids are processed one at a time, with a save after
                // each one.
                var spec = CreateSpec<PublicoAlvoPorIdsSpec>();
                spec.DefinaPatametros(idsPublicoAlvo);
                var publicos = List(spec, PaginacaoMaxima);

                foreach (var publicoAlvo in publicos)
                {
                    // Unlike the blank-Observacao path, this calls the selector directly with
                    // visibility not kept, and queues no linked-audience or enrollment tasks.
                    SeletorService.Execute(
                        publicoAlvo.Id,
                        deveManterVisibilidade: false,
                        IdConteudo: parametros.IdDoConteudo,
                        tipoConteudo: parametros.TipoDeConteudo);

                    GravarUsuariosTrilha(publicoAlvo, parametros.IdDoConteudo, parametros.TipoDeConteudo);
                    base.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Ignores its parameters. It resolves the trail automatic-enrollment service from
        /// FabricaDeServicosPorInterface and calls it with the literal 'Automatica'.
        /// </summary>
        public void ProcessamentoDeInscricaoAutomatica(ParametrosDeExecucaoOperacao parametros)
        {
            var servicoInscricao = FabricaDeServicosPorInterface
                                .Crie<br.ixvanor.produto.lms.contrato
                            .InterfacesDeServicos.InscricaoAutomatica.IServicoInscricaoAutomaticaConteudosTrilha>();

            servicoInscricao
                        .RealizarInscricaoEmCursoComVagaNaTurmaNovaGeracaoEvento("Automatica");
        }

        /// <summary>
        /// Scheduled rerun of selection. It first handles the audiences referenced by rules and the
        /// original ones, then those tied to content. Both passes use the simplified selection, so
        /// no linked-audience or enrollment tasks are queued.
        /// </summary>
        public void RotinaProcessamentoDePublicoAlvo(ParametrosDeExecucaoOperacao parametros)
        {
            RotinaProcessamentoDePublicoAlvoOriginais(parametros);
            RotinaProcessamentoDePublicoAlvoConteudo(parametros);
        }

        /// <summary>
        /// Each audience from BuscarPublicosVinculadosAhConteudos is reprocessed with keeping
        /// visibility unconfirmed and user 2.
        /// </summary>
        private void RotinaProcessamentoDePublicoAlvoConteudo(ParametrosDeExecucaoOperacao parametros)
        {
            var publicoAlvos = BuscarPublicosVinculadosAhConteudos();

            foreach (var publicoAlvo in publicoAlvos)
            {
                // Passing false as the confirmation makes deveManterVisibilidade false inside, so
                // the visibility-keeping branch does not run from this routine.
                ExecutarAlgoritmoSelecaoUsuariosSimplificado(publicoAlvo, false, 2);
            }
        }

        /// <summary>
        /// Reprocesses each audience referenced by a rule once, tracking the handled ids in
        /// publicoAlvoUnique. It then reprocesses every audience from PublicoAlvoOriginalSpec whose
        /// id was not handled in the first loop.
        /// </summary>
        private void RotinaProcessamentoDePublicoAlvoOriginais(ParametrosDeExecucaoOperacao parametros)
        {
            var publicoAlvos = BuscarPublicosVinculadosAhRegra();
            var publicoAlvoUnique = new List<int>();

            foreach (var publicoAlvo in publicoAlvos)
            {
                // Linear check against the ids already run in this pass.
                if (!publicoAlvoUnique.Any(x => x == publicoAlvo.Id))
                {
                    publicoAlvoUnique.Add(publicoAlvo.Id);
                    ExecutarAlgoritmoSelecaoUsuariosSimplificado(publicoAlvo, false, 2);
                }
            }

            var specPublicoAlvosPuros = CreateSpec<PublicoAlvoOriginalSpec>();
            specPublicoAlvosPuros
                .DefinaPatametros();

            var publicosPuros = ListSelect<PublicoAlvoSimplificado>(specPublicoAlvosPuros, new LgPagination(0, true, int.MaxValue));

            foreach (var publicoAlvo in publicosPuros)
            {
                if (!publicoAlvoUnique.Any(x => x == publicoAlvo.Id))
                {
                    ExecutarAlgoritmoSelecaoUsuariosSimplificado(publicoAlvo, false, 2);
                }
            }
        }

        /// <summary>
        /// Calls PROC_AtualizaHierarquiaPublicosAlvo with the parent id, or with no argument when
        /// there is no parent or no audience. Example: IdPai 3 gives 'EXEC
        /// PROC_AtualizaHierarquiaPublicosAlvo 3'.
        /// </summary>
        private void GravarProcDeAtualizacaoDeHierarquia(PublicoAlvo publicoAlvo)
        {
            if (publicoAlvo?.IdPai != null)
                ExecuteProcedure($"EXEC PROC_AtualizaHierarquiaPublicosAlvo {publicoAlvo.IdPai}");
            else
                ExecuteProcedure($"EXEC PROC_AtualizaHierarquiaPublicosAlvo");
        }

        /// <summary>
        /// Sends and adds one AlgoritmoSelecaoPublicosVinculados operation for all linked audiences
        /// of the changed one, keyed by the changed audience's id. Observacao carries indented JSON
        /// such as {"IdsPublicoAlvo": "3,8", "DeveManterVisibilidade": false}, the shape that
        /// ProcessamentoDePublicoAlvoPosEdicaoDeConteudo parses into ParametrosAlgoritmoSelecao.
        /// </summary>
        private void GravarEventoAlgoritmoDeSelecaoVinculados(int idPublicoAlvoAlterado
                            , List<NomeIdTipo> listaPublicosVinculos
                            , bool deveManterVisibilidade = false)
        {
            // The logged user for this operation is fixed at 2, whatever the caller's user is.
            var IdUsuarioLogado = 2;

            var parametrosPasVinculados = new
            {
                IdsPublicoAlvo = string.Join(",", listaPublicosVinculos.Select(x => x.Id)),
                DeveManterVisibilidade = deveManterVisibilidade
            };

            var parametrosPasVinculadosJson = JsonConvert.SerializeObject(parametrosPasVinculados
                            , Newtonsoft.Json.Formatting.Indented);

            var tarefa = new ParametrosDeExecucaoOperacao
            {
                TipoDeOperacao = EnumTipoDeOperacao.AlgoritmoSelecaoPublicosVinculados,
                IdDoConteudo = idPublicoAlvoAlterado,
                TipoDeConteudo = EnumTipoConteudoParaOperacao.PublicoAlvo,
                Estado = EnumEstadoDaOperacao.Aguardando.ToString(),
                NumeroDeTentativas = 0,
                LimiteDeTentativas = 5,
                MensagemDeExecucao = String.Empty,
                IdUsuarioLogado = IdUsuarioLogado,
                Observacao = parametrosPasVinculadosJson
            };

            OperacoesService.Enviar(tarefa, true, IdUsuarioLogado);
            OperacoesService.Add(tarefa);
        }

        /// <summary>
        /// Queues selection for one audience as a ProcessamentoDePublicoAlvoPosEdicaoDeConteudo
        /// operation, keyed by content type, content id, state Nenhum and the audience id in
        /// Observacao. If such an operation exists, it is reset to Aguardando with fresh dates,
        /// updated and resent. Otherwise a new one is added and sent. Audiences without content are
        /// skipped unless executarSemTipoConteudo is true.
        /// </summary>
        private void GravarAlgoritmoDeSelecaoDeUsuarios(PublicoAlvo entidade, bool executarSemTipoConteudo = false,int idUsuario = 0)
        {
            if (entidade.TipoDeConteudo == EnumTipoConteudoParaOperacao.Nenhum)
            {
                // Mutates the caller's entity: the audience becomes its own content, typed
                // PublicoAlvo, so the key below is built from its own Id twice.
                if (executarSemTipoConteudo)
                {
                    entidade.TipoDeConteudo = EnumTipoConteudoParaOperacao.PublicoAlvo;
                    entidade.ConteudoId = entidade.Id;
                }
                else
                {
                    return;
                }
            }

            var spec = CreateSpec<ParametrosExecucaoOperacaoSpec>()
                    .DefinaPatametros(EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo,
                            entidade.TipoDeConteudo, entidade.ConteudoId, EnumEstadoDaOperacao.Nenhum, entidade.Id.ToString());
            // Reusing the match updates one existing row instead of adding another one for the
            // same key.
            var tarefa = spec.FirstOrDefault() as ParametrosDeExecucaoOperacao;

            if (tarefa != null)
            {
                tarefa.Estado = EnumEstadoDaOperacao.Aguardando.ToString();
                tarefa.DataCriacao = DateTime.Now;
                tarefa.DataUltimaAtualizacao = DateTime.Now;

                OperacoesService.Update(tarefa);
                OperacoesService.Enviar(tarefa, true,idUsuario);
            }
            else
            {
                var tarefaParaExecutar = new ParametrosDeExecucaoOperacao
                {
                    IdDoConteudo = entidade.ConteudoId,
                    TipoDeConteudo = entidade.TipoDeConteudo,
                    TipoDeOperacao = EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo,
                    NumeroDeTentativas = 0,
                    LimiteDeTentativas = 5,
                    Observacao = Convert.ToString(entidade.Id),
                };

                // The entity returned by Add is the one that gets sent.
                var tarefaCriada = OperacoesService.Add(tarefaParaExecutar);
                OperacoesService.Enviar(tarefaCriada, true, idUsuario);
            }
        }

        /// <summary>
        /// Queues automatic enrollment only for audiences of Tipo InscricaoAutomatica attached to
        /// an in-person course, an online course or a trail; any other audience returns at once. A
        /// matching operation row is reused as in GravarAlgoritmoDeSelecaoDeUsuarios, but it is
        /// sent with false as the second argument and then stored with state Noturno.
        /// </summary>
        private void GravarInscricaoAutomaticaDoConteudo(PublicoAlvo publicoAlvo)
        {
            if (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.InscricaoAutomatica)
            {
                switch (publicoAlvo.TipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.CursoPresencial:
                    case EnumTipoConteudoParaOperacao.CursoOnline:
                    case EnumTipoConteudoParaOperacao.Trilhas:
                        break;
                    default:
                        return;
                }

                var spec = CreateSpec<ParametrosExecucaoOperacaoSpec>()
                    .DefinaPatametros(EnumTipoDeOperacao.InscricaoAutomatica,
                                    publicoAlvo.TipoDeConteudo, publicoAlvo.ConteudoId, EnumEstadoDaOperacao.Nenhum, publicoAlvo.Id.ToString());
                var tarefa = spec.FirstOrDefault() as ParametrosDeExecucaoOperacao;

                if (tarefa != null)
                {
                    tarefa.DataCriacao = DateTime.Now;
                    tarefa.DataUltimaAtualizacao = DateTime.Now;
                    // Sent before Estado is set to Noturno. The Update then stores that state.
                    OperacoesService.Enviar(tarefa, false);

                    tarefa.Estado = EnumEstadoDaOperacao.Noturno.ToString();

                    OperacoesService.Update(tarefa);
                }
                else
                {
                    var tarefaParaExecutar = new ParametrosDeExecucaoOperacao
                    {
                        IdDoConteudo = publicoAlvo.ConteudoId,
                        TipoDeConteudo = publicoAlvo.TipoDeConteudo,
                        TipoDeOperacao = EnumTipoDeOperacao.InscricaoAutomatica,
                        NumeroDeTentativas = 0,
                        LimiteDeTentativas = 5,
                        Observacao = Convert.ToString(publicoAlvo.Id),
                    };
                    OperacoesService.Enviar(tarefaParaExecutar, false);

                    tarefaParaExecutar.Estado = EnumEstadoDaOperacao.Noturno.ToString();

                    OperacoesService.Add(tarefaParaExecutar);
                }
            }
        }

        /// <summary>
        /// Queues a ComunicadosPosEdicao operation for restricted-for audiences of trails whose
        /// notice settings enable EnviarComunicadoVisibilidade. An existing row for the same key is
        /// refreshed and resent; otherwise a new one is created and added. In both cases Estado is
        /// set to Falha after sending.
        /// </summary>
        private void GravarRegistroComunicados(PublicoAlvo publicoAlvo)
        {
            if (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.RestritoPara)
            {
                switch (publicoAlvo.TipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.Trilhas:
                        break;
                    default:
                        return;
                }

                var specInformacoes = CreateSpec<TrilhaEnvioComunicadosPorIdTrilhaSpec>()
                    .DefineParameters(publicoAlvo.ConteudoId);
                var informacoesEnviarComunicados = specInformacoes.FirstOrDefault() as TrilhaEnvioComunicado;

                // A learning path with no notice settings sends no notice.
                if (informacoesEnviarComunicados?.EnviarComunicadoVisibilidade == true)
                {
                    var spec = CreateSpec<ParametrosExecucaoOperacaoSpec>()
                           .DefinaPatametros(EnumTipoDeOperacao.ComunicadosPosEdicao
                                       , publicoAlvo.TipoDeConteudo, publicoAlvo.ConteudoId
                                       , EnumEstadoDaOperacao.Nenhum
                                       , publicoAlvo.Id.ToString());

                    var tarefa = spec.FirstOrDefault() as ParametrosDeExecucaoOperacao;

                    if (tarefa != null)
                    {
                        tarefa.Estado = EnumEstadoDaOperacao.Falha.ToString();
                        tarefa.DataCriacao = DateTime.Now;
                        tarefa.DataUltimaAtualizacao = DateTime.Now;
                        OperacoesService.Enviar(tarefa, false);
                        OperacoesService.Update(tarefa);
                    }
                    else
                    {
                        var tarefaParaExecutar = new ParametrosDeExecucaoOperacao
                        {
                            IdDoConteudo = publicoAlvo.ConteudoId,
                            TipoDeConteudo = publicoAlvo.TipoDeConteudo,
                            TipoDeOperacao = EnumTipoDeOperacao.ComunicadosPosEdicao,
                            NumeroDeTentativas = 0,
                            LimiteDeTentativas = 5,
                            Observacao = Convert.ToString(publicoAlvo.Id),
                        };
                        OperacoesService.Enviar(tarefaParaExecutar, false);

                        tarefaParaExecutar.Estado = EnumEstadoDaOperacao.Falha.ToString();

                        OperacoesService.Add(tarefaParaExecutar);
                    }
                }

            }
        }

        /// <summary>
        /// When there are linked audiences, it records one linked-selection operation for all of
        /// them. It then records an automatic-enrollment task for each one whose stored Tipo is
        /// InscricaoAutomatica. An empty list does nothing.
        /// </summary>
        private void GerarRegistrosDeTarefasAssincronas(int idPublicoAlvoAlterado
            , IEnumerable<NomeIdTipo> listaPublicoAlvo
            , bool deveManterVisibilidade = false)
        {
            if (listaPublicoAlvo.Any())
            {
                // The ids come from the NomeIdTipo entries. The full records are loaded to read
                // their Tipo and content fields.
                var idsPas = listaPublicoAlvo.Select(publicoAlvo => publicoAlvo.Id);

                var idsPasSpec = CreateSpec<PublicoAlvoPorIdsSpec>();
                idsPasSpec.DefinaPatametros(idsPas);

                var pas = List(idsPasSpec, PaginacaoMaxima);
                GravarEventoAlgoritmoDeSelecaoVinculados(idPublicoAlvoAlterado, listaPublicoAlvo.ToList()
                                            , deveManterVisibilidade);

                foreach (var publicoAlvo in pas.Where(publicoAlvo => publicoAlvo.Tipo == EnumTipoDePublicoAlvo.InscricaoAutomatica))
                {
                    GravarInscricaoAutomaticaDoConteudo(publicoAlvo);
                }
            }
        }

        /// <summary>
        /// Records the enrollment and notice tasks for one audience, then saves them.
        /// </summary>
        private void GravarRegistrosDeTarefasAssincronas(PublicoAlvo publicoAlvo, int idUsuario =0)
        {
            GravarInscricaoAutomaticaDoConteudo(publicoAlvo);
            GravarRegistroComunicados(publicoAlvo);

            SaveChanges();
        }

        /// <summary>
        /// Fuller variant. Before saving, it also runs the hierarchy procedure and queues
        /// selection, the latter only for audiences tied to content because executarSemTipoConteudo
        /// is false.
        /// </summary>
        private void GravarRegistrosDeTarefasAssincronasCompleto(PublicoAlvo publicoAlvo)
        {
            GravarProcDeAtualizacaoDeHierarquia(publicoAlvo);
            GravarAlgoritmoDeSelecaoDeUsuarios(publicoAlvo,false,0);
            GravarInscricaoAutomaticaDoConteudo(publicoAlvo);
            GravarRegistroComunicados(publicoAlvo);

            SaveChanges();
        }

        /// <summary>
        /// Runs the hierarchy procedure and saves, then sends a one-attempt
        /// ProcessamentoDePublicoAlvoPosEdicaoDeConteudo operation. A zero ConteudoId falls back to
        /// the audience id and a zero TipoDeConteudo to PublicoAlvo, so an audience without content
        /// is processed as its own content. The operation is only sent, not added through
        /// OperacoesService, and it sets no Observacao.
        /// </summary>
        public void ExecuteTarefasAssincronas(PublicoAlvo publicoAlvo, int idUsuario = 0)
        {
            GravarProcDeAtualizacaoDeHierarquia(publicoAlvo);
            SaveChanges();

            ParametrosDeExecucaoOperacao tarefa = new ParametrosDeExecucaoOperacao
            {
                IdDoConteudo = (publicoAlvo.ConteudoId == 0) ? publicoAlvo.Id : publicoAlvo.ConteudoId,
                TipoDeConteudo = (publicoAlvo.TipoDeConteudo == 0) ? EnumTipoConteudoParaOperacao.PublicoAlvo : publicoAlvo.TipoDeConteudo,
                TipoDeOperacao = EnumTipoDeOperacao.ProcessamentoDePublicoAlvoPosEdicaoDeConteudo,
                LimiteDeTentativas = 1
            };

            OperacoesService.Enviar(tarefa, true, idUsuario);
        }

        /// <summary>
        /// Rebuilds the restricted-for rows of one content item. For the content's type it deletes
        /// every existing row, adds this audience when visibility is Restrito, and adds each
        /// audience named by a rule of Tipo PublicoAlvo. A rule is skipped when another rule in the
        /// full list shares its PublicoAlvoId and Linha. Content types without a case change
        /// nothing.
        /// </summary>
        public void GravarUsuariosRestritoPara(PublicoAlvo publicoAlvo, 
            IEnumerable<RegraDePublicoAlvo> regrasDoTipoPublicoAlvoGerais, 
            int idConteudo, 
            EnumTipoConteudoParaOperacao tipoDeConteudo,
            EnumVisibilidade visibilidadeConteudo)
        {
            try
            {
                // Only rules whose Valor is another audience's id are used here. The unfiltered
                // list is kept for the per-line check.
                var regrasDoTipoPublicoAlvo = regrasDoTipoPublicoAlvoGerais.Where(
                    regra => regra.Tipo == EnumTipoDeEntidade.PublicoAlvo);

                regrasDoTipoPublicoAlvo = regrasDoTipoPublicoAlvo ?? new List<RegraDePublicoAlvo>();

                switch (tipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.Artigo:
                    case EnumTipoConteudoParaOperacao.Video:
                    case EnumTipoConteudoParaOperacao.Link:
                    case EnumTipoConteudoParaOperacao.Arquivo:
                    case EnumTipoConteudoParaOperacao.Audio:
                    case EnumTipoConteudoParaOperacao.GaleriaDeFotos:

                        var specConteudoRestrito = CreateSpec<ConteudoBaseRestritoParaPorIdConteudoSpec>();
                        specConteudoRestrito.DefineParameters(idConteudo);
                        ConteudoRestritoParaService.RemoveRange(specConteudoRestrito);

                        // For these types the rule rows are also gated by Restrito, inside the
                        // loop.
                        if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                        {
                            var conteudoRestrito = new ConteudoBaseRestritoPara
                            {
                                IdConteudoBase = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };

                            ConteudoRestritoParaService.Add(conteudoRestrito);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0)
                            {
                                //Exibe a visibilidade somente se restrito
                                if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                                {
                                    var conteudoRestrito = new ConteudoBaseRestritoPara
                                    {
                                        IdConteudoBase = idConteudo,
                                        IdPublicoAlvo = idPublicoAlvo,
                                    };

                                    ConteudoRestritoParaService.Add(conteudoRestrito);
                                }
                            }
                        }
                        break;
                    // Evaluations and surveys keep their rows untouched.
                    case EnumTipoConteudoParaOperacao.Avaliacao:
                    case EnumTipoConteudoParaOperacao.Pesquisa:
                        break;
                    case EnumTipoConteudoParaOperacao.CursoOnline:
                    case EnumTipoConteudoParaOperacao.CursoPresencial:
                        var specCursoRestrito = CreateSpec<CursoRestritoParaPorIdCursoSpec>();
                        specCursoRestrito.DefineParameters(idConteudo);
                        CursoRestritoParaService.RemoveRange(specCursoRestrito);

                        if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                        {
                            var registro = new CursoRestritoPara
                                                    {
                                                        IdCurso = idConteudo,
                                                        IdPublicoAlvo = publicoAlvo.Id,
                                                        Tipo = EnumCursoPublicoAlvoTipo.Todos
                                                    };

                            CursoRestritoParaService.Add(registro);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var curso = new CursoRestritoPara
                                                {
                                                    IdCurso = idConteudo,
                                                    IdPublicoAlvo = idPublicoAlvo,
                                                    Tipo = EnumCursoPublicoAlvoTipo.Todos
                                                };
                                CursoRestritoParaService.Add(curso);
                            }
                        }

                        break;
                    // For highlights, the audience's own row needs PossuiRegras as well as
                    // Restrito. When that row is added, SaveChanges runs first, after the removal.
                    case EnumTipoConteudoParaOperacao.Destaque:
                        //DESTAQUE:
                        var specDestaqueRestrito = CreateSpec<DestaqueRestritoParaPorIdDestaqueSpec>();
                        specDestaqueRestrito.DefineParameters(idConteudo);
                        var destaqueRestrito = DestaqueRestritoParaService.List(specDestaqueRestrito, PaginacaoMaxima);
                        DestaqueRestritoParaService.RemoveRange(specDestaqueRestrito);
                        
                        if (visibilidadeConteudo == EnumVisibilidade.Restrito && publicoAlvo.PossuiRegras)
                        {
                            SaveChanges();
                            var registro = new DestaqueRestritoPara
                            {
                                IdDestaque = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };
                            DestaqueRestritoParaService.Add(registro);

                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var destaque = new DestaqueRestritoPara
                                {
                                    IdDestaque = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                DestaqueRestritoParaService.Add(destaque);
                            }
                        }
                        
                        break;

                    // Needs-assessment content is always treated as restricted, whatever
                    // visibility is passed in. Rule rows are therefore always considered, and the
                    // audience's own row depends only on PossuiRegras, with a save before it as
                    // for highlights.
                    case EnumTipoConteudoParaOperacao.LevantamentoNecessidade:
                        //Levantamento de necessidades:
                        visibilidadeConteudo = EnumVisibilidade.Restrito;
                        var specLevantamentoRestrito = CreateSpec<LevantamentoNecessidadeParaPorIDConteudoSpec>();
                        specLevantamentoRestrito.DefineParameters(idConteudo);
                        LevantamentoNecessidadeRestritoPara.RemoveRange(specLevantamentoRestrito);

                        if (visibilidadeConteudo == EnumVisibilidade.Restrito && publicoAlvo.PossuiRegras)
                        {
                            SaveChanges();
                            var registro = new LevantamentoNecessidadeRestritoPara
                            {
                                IdLevantamentoNecessidade = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };
                            LevantamentoNecessidadeRestritoPara.Add(registro);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var levantamento = new LevantamentoNecessidadeRestritoPara
                                {
                                    IdLevantamentoNecessidade = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                LevantamentoNecessidadeRestritoPara.Add(levantamento);
                            }
                        }

                        break;

                    case EnumTipoConteudoParaOperacao.Faq:
                        //FAQ:
                        var specFaqRestrito = CreateSpec<FaqRestritoParaPorIdFaqSpec>();
                        specFaqRestrito.DefineParameters(idConteudo);
                        FaqRestritoParaService.RemoveRange(specFaqRestrito);

                        if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                        {
                            var registro = new FaqRestritoPara
                            {
                                IdFaq = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };
                            FaqRestritoParaService.Add(registro);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var faq = new FaqRestritoPara
                                {
                                    IdFaq = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                FaqRestritoParaService.Add(faq);
                            }
                        }
                        break;

                    // Only restrictions of type PublicoAlvo are cleared, and the audience's own
                    // row is added whatever the visibility. Rule rows still require Restrito. Tipo
                    // is stored as the enum name string.
                    case EnumTipoConteudoParaOperacao.ForumSubtema:
                        //Fórum Subtema:
                        var specForumSubtemaRestrito = CreateSpec<ForumSubtemaRestritoParaPorIdSubtemaSpec>();
                        specForumSubtemaRestrito.DefineParameters(idConteudo, EnumForumSubtemaRestricaoTipo.PublicoAlvo);
                        ForumSubtemaRestritoParaService.RemoveRange(specForumSubtemaRestrito);

                        //Incluir itens restritos de Público-Alvo:
                        var forumSubtemaRestrito = new ForumSubtemaRestritoPara
                        {
                            IdForumSubtema = idConteudo,
                            IdRestricao = publicoAlvo.Id,
                            Tipo = EnumForumSubtemaRestricaoTipo.PublicoAlvo.ToString()
                        };
                        ForumSubtemaRestritoParaService.Add(forumSubtemaRestrito);

                        //Incluir itens restritos de Regras de Público-Alvo:
                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var forumSubtemaRestritoPara = new ForumSubtemaRestritoPara
                                {
                                    IdForumSubtema = idConteudo,
                                    IdRestricao = idPublicoAlvo,
                                    Tipo = EnumForumSubtemaRestricaoTipo.PublicoAlvo.ToString()
                                };
                                ForumSubtemaRestritoParaService.Add(forumSubtemaRestritoPara);
                            }
                        }
                        break;

                    case EnumTipoConteudoParaOperacao.Premio:
                        //Prêmio:
                        var specPremioRestrito = CreateSpec<PremioRestritoParaPorIdPremioSpec>();
                        specPremioRestrito.DefineParameters(idConteudo);
                        PremioRestritoParaService.RemoveRange(specPremioRestrito);

                        if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                        {
                            var registro = new PremioRestritoPara
                            {
                                IdPremio = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };
                            PremioRestritoParaService.Add(registro);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }
                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var premio = new PremioRestritoPara
                                {
                                    IdPremio = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                PremioRestritoParaService.Add(premio);
                            }
                        }
                        break;
                    case EnumTipoConteudoParaOperacao.Trilhas:
                        //Trilha:
                        var specTrilhaRestrito = CreateSpec<TrilhaRestritaParaPorIdTrilhaSpec>();
                        specTrilhaRestrito.DefineParameters(idConteudo);
                        TrilhaRestritaParaService.RemoveRange(specTrilhaRestrito);

                        if (visibilidadeConteudo == EnumVisibilidade.Restrito)
                        {
                            var registro = new TrilhaRestritaPara
                            {
                                IdTrilha = idConteudo,
                                IdPublicoAlvo = publicoAlvo.Id
                            };
                            TrilhaRestritaParaService.Add(registro);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }
                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);
                            if (idPublicoAlvo > 0 && visibilidadeConteudo == EnumVisibilidade.Restrito)
                            {
                                var trilhaRestritaParaPublicoAlvo = new TrilhaRestritaPara
                                {
                                    IdTrilha = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                TrilhaRestritaParaService.Add(trilhaRestritaParaPublicoAlvo);
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// True when more than one rule in the list shares this rule's PublicoAlvoId and Linha. The
        /// rule counts itself, so a line with a single rule gives 1 and false. Callers pass the
        /// unfiltered list, so a PublicoAlvo rule that shares its line with a rule of any other
        /// type is skipped.
        /// </summary>
        private bool VerificaSeExisteMaisDeUmaLinha(IEnumerable<RegraDePublicoAlvo> regrasDoTipoPublicoAlvo, RegraDePublicoAlvo regra)
        {
            var registros = regrasDoTipoPublicoAlvo.Where(d => d.PublicoAlvoId == regra.PublicoAlvoId && d.Linha == regra.Linha).ToList();
            var retorno = registros.Count() > 1;
            return retorno;
        }

        /// <summary>
        /// Rebuilds indicated-for rows for courses, access groups and trails. Only rules of Tipo
        /// PublicoAlvo that are Mandatorio count, with the same per-line skip as
        /// GravarUsuariosRestritoPara. The audience's own row needs PossuiRegras, and visibility
        /// plays no part.
        /// </summary>
        public void GravarUsuariosIndicadoPara(PublicoAlvo publicoAlvo, IEnumerable<RegraDePublicoAlvo> regrasDoTipoPublicoAlvoGerais, int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo)
        {
            try
            {
                var regrasDoTipoPublicoAlvo = regrasDoTipoPublicoAlvoGerais.Where(
                    regra => regra.Tipo == EnumTipoDeEntidade.PublicoAlvo && regra.Mandatorio);

                regrasDoTipoPublicoAlvo = regrasDoTipoPublicoAlvo ?? new List<RegraDePublicoAlvo>();

                switch (tipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.CursoOnline:
                    case EnumTipoConteudoParaOperacao.CursoPresencial:
                        var specCursoIndicado = CreateSpec<CursoIndicadoParaPorIdCursoSpec>();
                        specCursoIndicado.DefineParameters(idConteudo);

                        CursoIndicadoParaService.RemoveRange(specCursoIndicado);
                        if (publicoAlvo.PossuiRegras)
                        {
                            var cursoIndicadoPara = new CursoIndicadoPara
                            {
                                IdCurso = idConteudo, 
                                IdPublicoAlvo = publicoAlvo.Id
                            };

                            CursoIndicadoParaService.Add(cursoIndicadoPara);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0)
                            {
                                var curso = new CursoIndicadoPara
                                {
                                    IdCurso = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };

                                CursoIndicadoParaService.Add(curso);
                            }
                        }
                        break;

                    case EnumTipoConteudoParaOperacao.GrupoAcesso:
                        var specGrupoAcessoIndicado = CreateSpec<GrupoAcessoIndicadoParaPorIdGrupoAcessoSpec>();
                        specGrupoAcessoIndicado.DefineParameters(idConteudo);
                        GrupoAcessoIndicadoParaService.RemoveRange(specGrupoAcessoIndicado);

                        if (publicoAlvo.PossuiRegras)
                        {
                            var grupoAcessoIndicadoPara = new GrupoAcessoIndicadoPara { IdGrupoAcesso = idConteudo, IdPublicoAlvo = publicoAlvo.Id };
                            GrupoAcessoIndicadoParaService.Add(grupoAcessoIndicadoPara);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0)
                            {
                                var grupoAcessoIndicado = new GrupoAcessoIndicadoPara
                                {
                                    IdGrupoAcesso = idConteudo,
                                    IdPublicoAlvo = idPublicoAlvo
                                };
                                GrupoAcessoIndicadoParaService.Add(grupoAcessoIndicado);
                            }
                        }
                        break;
                    
                    // Trail rows hang off a TrilhaEmpresa record, not the trail id. The existing
                    // record's rows are cleared, and one is created for the trail when the
                    // audience has rules and none exists.
                    case EnumTipoConteudoParaOperacao.Trilhas:

                        var specTrilhaEmpresa = CreateSpec<TrilhaEmpresaPorIdTrilhaSpec>().DefineParameters(idConteudo);
                        var trilhaEmpresa = specTrilhaEmpresa.FirstOrDefault() as TrilhaEmpresa;
                        
                        if (trilhaEmpresa != null)
                        {
                            var specTrilhaEmpresaIndicado = CreateSpec<TrilhaEmpresaIndicadoParaPorIdTrilhaEmpresaSpec>();
                            specTrilhaEmpresaIndicado.DefineParameters(trilhaEmpresa.Id);

                            TrilhaEmpresaIndicadoParaService.RemoveRange(specTrilhaEmpresaIndicado);
                        }

                        if (publicoAlvo.PossuiRegras)
                        {
                            //Insere trilha empresa vinculada apenas se houver regras
                            if (trilhaEmpresa == null)
                            {
                                var trilhaEmpresaParaInserir = new TrilhaEmpresa { IdTrilha = idConteudo };

                                trilhaEmpresa = TrilhaEmpresaService.Add(trilhaEmpresaParaInserir);
                            }

                            var trilhaEmpresaIndicadoPara = new TrilhaEmpresaIndicadoPara { TrilhaEmpresa = trilhaEmpresa, PublicoAlvo = publicoAlvo };

                            TrilhaEmpresaIndicadoParaService.Add(trilhaEmpresaIndicadoPara);
                        }

                        foreach (var regra in regrasDoTipoPublicoAlvo)
                        {
                            if (VerificaSeExisteMaisDeUmaLinha(regrasDoTipoPublicoAlvoGerais, regra))
                            {
                                continue;
                            }

                            int idPublicoAlvo = 0;
                            int.TryParse(regra.Valor, out idPublicoAlvo);

                            if (idPublicoAlvo > 0)
                            {
                                // Rule rows use trilhaEmpresa.Id, so they depend on a
                                // TrilhaEmpresa having been found or created above.
                                var trilhaEmpresaIndicadoPara = new TrilhaEmpresaIndicadoPara
                                {
                                    IdTrilhaEmpresa = trilhaEmpresa.Id,
                                    IdPublicoAlvo = idPublicoAlvo
                                };

                                TrilhaEmpresaIndicadoParaService.Add(trilhaEmpresaIndicadoPara);
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts a trail notice record for the logged user. This happens only when the numeric
        /// value of the content type is at most 10 and the trail notice configuration allows a new
        /// notice.
        /// </summary>
        public void GravarRegistrosComunicadoIndicadoPara(
            PublicoAlvo publicoAlvo
            , int idConteudo
            , EnumTipoConteudoParaOperacao tipoDeConteudo //Nao vai ser mais chamado no enum, mas sim a partir da pagina de consulta direto pelo id 6
            , int idUsuarioLogado
            )
        {
            try
            {
                if ((int)tipoDeConteudo <= 10)
                {
                    var registroService = FabricaDeServicosPorInterface.Crie<
                        br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto.
                            IServicoConfiguracoesTrilhaMandatoria>();
                    var podeInserirNovoComunicado = registroService.PodeInserirComunicadoDeAlteracaoConteudos();
                    if (podeInserirNovoComunicado)
                    {
                        var tipo = (eTipoComunicadoTrilha)6;

                        var servicoRegistroComunicado = FabricaDeServicosPorInterface
                                .Crie<br.ixvanor.produto.core.dominio.Core.Servicos.TrilhaMandatoria.IServicoRegistroComunicadoTrilhaMandatoria>();

                        servicoRegistroComunicado
                                    .InserirRegistroComunicado(idUsuarioLogado, tipo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the automatic-enrollment rows for in-person courses, online courses and trails.
        /// It clears the content's rows and, when the audience has rules, adds one row per rule
        /// whose Valor parses to a positive id, then one for the audience itself. The rules are not
        /// filtered by Tipo here. An audit entry is written for these content types even when
        /// nothing was added.
        /// </summary>
        public void GravarUsuariosInscricaoAutomatica(PublicoAlvo publicoAlvo, IEnumerable<RegraDePublicoAlvo> regrasDoTipoPublicoAlvo, 
            int idConteudo, 
            EnumTipoConteudoParaOperacao tipoDeConteudo,
            int idUsuarioLogado = 2,
            bool testeMockado = false)
        {
            try
            {
                TipoConteudoAuditado tipoAudit = TipoConteudoAuditado.PublicoAlvo;
                regrasDoTipoPublicoAlvo = regrasDoTipoPublicoAlvo ?? new List<RegraDePublicoAlvo>();

                switch (tipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.Trilhas:
                        tipoAudit = TipoConteudoAuditado.Trilha;
                        break;
                    default:
                        // Matches the content type name to TipoConteudoAuditado. When no name
                        // matches, Enum.TryParse sets the out value to the enum's default,
                        // replacing the initial PublicoAlvo.
                        Enum.TryParse<TipoConteudoAuditado>(Enum.GetName(typeof(EnumTipoConteudoParaOperacao), tipoDeConteudo), out tipoAudit);
                        break;
                }

                switch (tipoDeConteudo)
                {
                    case EnumTipoConteudoParaOperacao.CursoPresencial:
                    case EnumTipoConteudoParaOperacao.CursoOnline:
                    case EnumTipoConteudoParaOperacao.Trilhas:

                        var specInscricao = CreateSpec<InscricaoAutomaticaPorConteudoSpec>();
                        specInscricao.DefineParameters(idConteudo, tipoDeConteudo);

                        this.InscricaoAutomaticaService.RemoveRange(specInscricao);
                        if (publicoAlvo.PossuiRegras)
                        {
                            foreach (var regra in regrasDoTipoPublicoAlvo)
                            {
                                var numero = 0;
                                int.TryParse(regra.Valor, out numero);

                                if (numero > 0)
                                {
                                    // Each referenced id must exist, because the found record is
                                    // dereferenced.
                                    var intitucaoVinculada = Find(new PublicoAlvo { Id = numero }, true);
                                    var insc = new InscricaoAutomatica { IdConteudo = idConteudo, TipoConteudo = tipoDeConteudo.ToString(), IdPublicoAlvo = intitucaoVinculada.Id, PublicoAlvo = intitucaoVinculada };
                                    this.InscricaoAutomaticaService.Adicionar(insc);
                                }
                            }
                            // The audience's own enrollment row is added after those of the
                            // referenced audiences.
                            var publicoAlvoCarregado = new InscricaoAutomatica { IdConteudo = idConteudo, TipoConteudo = tipoDeConteudo.ToString(), PublicoAlvo = publicoAlvo, IdPublicoAlvo = publicoAlvo.Id };
                            this.InscricaoAutomaticaService.Adicionar(publicoAlvoCarregado);
                        }

                        if (!testeMockado)
                        {
                            LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo,
                                tipoAudit, idConteudo, AcoesAuditoria.Atualizacao, idUsuarioLogado, "");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Background variant. It loads the audience and inserts its trail users as trail content,
        /// with user 2, no mocking and no clone event. It always uses Trilhas as the type, and it
        /// does not check the new-path switch that GravarUsuariosTrilha honours.
        /// </summary>
        public void GravarUsuariosTrilhaViaRotina(int idPublicoAlvo)
        {
            var spec = CreateSpec<SpecFindById<PublicoAlvo>>().DefineParameters(idPublicoAlvo);
            var model = FirstOrDefault(spec);

            // inserir os registros novos na tabela de inscritos na trilha
            if (model != null)
            {

                InserirRegistrosUsuariosTrilhas(
                   model,
                   model.ConteudoId,
                   EnumTipoConteudoParaOperacao.Trilhas,
                   2,
                   false,
                   false);
            }
        }

        /// <summary>
        /// Inserts trail users only under the old path. With NovoProcessamentoPA on, it does
        /// nothing.
        /// </summary>
        public void GravarUsuariosTrilha(PublicoAlvo publicoAlvo, int idConteudo,
            EnumTipoConteudoParaOperacao tipoDeConteudo,
            int idUsuarioLogado = 2,
            bool testeMockado = false)
        {
            if (!_novoProcessamentoPA)
            {
                InserirRegistrosUsuariosTrilhas(publicoAlvo, idConteudo, tipoDeConteudo, idUsuarioLogado, testeMockado);
            }
        }

        /// <summary>
        /// Adds every user with an open link in the audience's subtree to the trail, skipping those
        /// already on it, through raw INSERT batches. It runs only for trails and only when the
        /// audience has rules. Afterwards it audits and raises the trail-edited clone event through
        /// IServicoTrilha, but only if someone was added, the call is not mocked and clonarTrilha
        /// is true.
        /// </summary>
        private void InserirRegistrosUsuariosTrilhas(PublicoAlvo publicoAlvo
                                    , int idConteudo
                                    , EnumTipoConteudoParaOperacao tipoDeConteudo
                                    , int idUsuarioLogado
                                    , bool testeMockado
                                    , bool clonarTrilha = true)
        {
            if (publicoAlvo.PossuiRegras)
            {
                try
                {
                    switch (tipoDeConteudo)
                    {

                        case EnumTipoConteudoParaOperacao.Trilhas:
                            var specintrgrada = CreateSpec<IdUsuarioUsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec>();
                            var speci = CreateSpec<IdUsuarioUsuariosTrilhaPorIdTrilhaSpec>();

                            var idUsuariosIntegradosAoPublicoAlvo = ObterUsuariosPublicoAlvoIdUsuario(publicoAlvo);
                            speci.DefineParameters(idConteudo);

                            // User ids already on the trail, projected as int.
                            var jaExistentesNaTrilha = UsuariosTrilhaService.ListSelect<int>(speci, PaginacaoMaxima);

                            // Except is a set difference, so a user found through several
                            // sub-audiences appears once. Example: audience users {5, 9, 9, 12}
                            // and trail users {9} give {5, 12}.
                            var incluirNaTrilha = idUsuariosIntegradosAoPublicoAlvo.Except(jaExistentesNaTrilha);
                            
                            // Each group from Partition(2000) becomes one statement. The ids
                            // joined with commas fill {1} of the template and the trail id fills
                            // {0}. Example: trail 40 with ids 5 and 12 gives dbo.Split ('5,12',
                            // ',') and T.Id = 40.
                            foreach (var listaPaginadaDefaultTamanho in incluirNaTrilha.Partition(2000))
                            {
                                var splitIds = string.Join(",", listaPaginadaDefaultTamanho);
                                var sqlIsert = string.Format(SqlInsertTrilha(), idConteudo, splitIds);
                                Repository.AddRangeSql(sqlIsert);
                            }



                            // incluirNaTrilha is a deferred query, so Any evaluates the difference
                            // again over the two in-memory lists.
                            if (!testeMockado && incluirNaTrilha.Any() && clonarTrilha)
                            {
                                LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo,
                                                                       TipoConteudoAuditado.UsuarioTrilha, idConteudo,
                                                                       AcoesAuditoria.Atualizacao, idUsuarioLogado, "");

                                var servicoTrilha = FabricaDeServicosPorInterface.Crie<IServicoTrilha>();
                                ITrilha trilha = servicoTrilha.ObterPorId(idConteudo);
                                servicoTrilha.ClonarTrilhaEditadaEvento(trilha, idUsuarioLogado);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// INSERT template for string.Format: {0} is the trail id and {1} a comma-joined list of
        /// user ids. One active row is inserted per id, with progress 0 and marked as linked
        /// automatically. InscritoEm is the DataAdmissao of the usuario row whose IdPessoa equals
        /// the id when that admission is now or later, and the current time otherwise. The cross
        /// join with Trilha filtered to Status 'Ativo' means an inactive or unknown trail inserts
        /// nothing.
        /// </summary>
        private string SqlInsertTrilha()
        {
            return @"
                INSERT INTO UsuariosTrilha (Ativo, InscritoEm, IdUsuario, IdTrilha, Progresso, VinculadoAutomaticamente)
                SELECT 1 Ativo, 
	                CASE WHEN exists (select 1 from usuario where IdPessoa = IU.Item and DataAdmissao >= GETDATE())
	                THEN (select DataAdmissao from usuario where IdPessoa = IU.Item )
                    ELSE GETDATE() END InscritoEm,
                    IU.Item IdUsuario, T.Id IdTrilha, 0.00 Progresso, 1 VinculadoAutomaticamente
                    FROM dbo.Split ('{1}', ',') IU 
                    CROSS JOIN Trilha T
                    WHERE T.Status = 'Ativo' AND T.Id = {0}
            ";
        }

        /// <summary>
        /// Runs a procedure text, such as the one AtualizarVisibilidadeDoConteudo leaves in its ref
        /// argument. Empty or null input does nothing.
        /// </summary>
        public void ExecutaAposProcessamentoPublicoAlvo(string procParaExecutar)
        {
            if (!String.IsNullOrEmpty(procParaExecutar))
                ExecuteProcedure(procParaExecutar);
        }

        /// <summary>
        /// Sets the content's Visibilidade to the enum name of novaVisibilidade and records whether
        /// it changed. For base contents, courses and trails it also prepares a visible-ids
        /// procedure in procASerExecutada. On a change outside mocked tests, the procedure runs
        /// here, the ref is cleared so the caller does not run it again, and a Visibilidade audit
        /// is written. Without a change, the prepared text stays in the ref for the caller. Unknown
        /// ids and other content types change nothing.
        /// </summary>
        public void AtualizarVisibilidadeDoConteudo(
            int idConteudo,
            EnumTipoConteudoParaOperacao tipoDeConteudo,
            EnumVisibilidade novaVisibilidade,
            ref string procASerExecutada,
            int idUsuarioLogado = 2,
            bool testeMockado = false)
        {
            var houveMudanca = false;
            TipoConteudoAuditado tipoAudit = TipoConteudoAuditado.PublicoAlvo;
            switch (tipoDeConteudo)
            {
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    var specConteudo = CreateSpec<SpecFindById<ConteudoBase>>().DefineParameters(idConteudo);
                    var conteudoBaseModel = specConteudo.FirstOrDefault() as ConteudoBase;

                    if (conteudoBaseModel != null)
                    {
                        // Compared as strings. Example: stored 'Restrito' with novaVisibilidade
                        // Restrito gives no change, so the procedure is neither run nor cleared.
                        houveMudanca = !conteudoBaseModel.Visibilidade.Equals(Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade));
                        conteudoBaseModel.Visibilidade = Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade);
                        ConteudoBaseService.Update(conteudoBaseModel);

                        Enum.TryParse<TipoConteudoAuditado>(Enum.GetName(typeof(EnumTipoConteudoParaOperacao), tipoDeConteudo), out tipoAudit);
                        procASerExecutada = String.Format(@"EXEC PROC_AtualizarIdsConteudosBaseVisiveis NULL, {0}", idConteudo);
                    }

                    break;
                case EnumTipoConteudoParaOperacao.Avaliacao:
                case EnumTipoConteudoParaOperacao.Pesquisa:

                    break;
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:

                    var specCurso = CreateSpec<SpecFindById<Curso>>().DefineParameters(idConteudo);
                    var cursoModel = specCurso.FirstOrDefault() as Curso;

                    if (cursoModel != null)
                    {
                        houveMudanca = !cursoModel.Visibilidade.Equals(Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade));
                        cursoModel.Visibilidade = Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade);
                        CursoService.Update(cursoModel);

                        Enum.TryParse<TipoConteudoAuditado>(Enum.GetName(typeof(EnumTipoConteudoParaOperacao), tipoDeConteudo), out tipoAudit);
                        procASerExecutada = String.Format(@"EXEC PROC_AtualizarIdsCursosVisiveis NULL, {0}", idConteudo);
                    }
                    break;
                // FAQs and prizes prepare no procedure, so a text passed in through the ref stays
                // as it was.
                case EnumTipoConteudoParaOperacao.Faq:

                    var specFaq = CreateSpec<SpecFindById<Faq>>().DefineParameters(idConteudo);
                    var faqModel = specFaq.FirstOrDefault() as Faq;

                    if (faqModel != null)
                    {
                        houveMudanca = !faqModel.Visibilidade.Equals(Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade));
                        faqModel.Visibilidade = Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade);
                        FaqService.Update(faqModel);

                        tipoAudit = TipoConteudoAuditado.Faq;
                    }

                    break;
                case EnumTipoConteudoParaOperacao.Premio:

                    var specPremio = CreateSpec<SpecFindById<Premio>>().DefineParameters(idConteudo);
                    var premioModel = specPremio.FirstOrDefault() as Premio;

                    if (premioModel != null)
                    {
                        houveMudanca = !premioModel.Visibilidade.Equals(Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade));
                        premioModel.Visibilidade = Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade);
                        PremioService.Update(premioModel);

                        tipoAudit = TipoConteudoAuditado.Premio;
                    }
                    break;
                case EnumTipoConteudoParaOperacao.Trilhas:

                    var specTrilha = CreateSpec<SpecFindById<Trilha>>().DefineParameters(idConteudo);
                    var trilhaModel = specTrilha.FirstOrDefault() as Trilha;

                    if (trilhaModel != null)
                    {
                        houveMudanca = !trilhaModel.Visibilidade.Equals(Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade));
                        trilhaModel.Visibilidade = Enum.GetName(typeof(EnumVisibilidade), novaVisibilidade);
                        TrilhaService.Update(trilhaModel);

                        tipoAudit = TipoConteudoAuditado.Trilha;

                        procASerExecutada = String.Format(@"EXEC PROC_AtualizarIdsTrilhasVisiveis NULL, {0}", idConteudo);
                    }
                    break;
            }

            if (houveMudanca && !testeMockado)
            {
                if (!String.IsNullOrWhiteSpace(procASerExecutada))
                {
                    ExecuteProcedure(procASerExecutada);
                    procASerExecutada = String.Empty;
                }
                LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo, tipoAudit, idConteudo, AcoesAuditoria.Visibilidade, idUsuarioLogado, "");
            }
        }

        /// <summary>
        /// Clears EnviadoEm on the content's integration record, if there is one, and updates it.
        /// </summary>
        public void AtualizarRegistroIntegracaoW3AcervoPDI(int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo)
        {
            var specContent = this.CreateSpec<IntegracaoW3AcervoPDIPorConteudoSpec>();
            specContent.DefineParameters(idConteudo, tipoDeConteudo);
            var registroModel = this.IntegracaoW3AcervoPDIService.FirstOrDefault(specContent);

            if (registroModel != null)
            {
                registroModel.EnviadoEm = null;
                IntegracaoW3AcervoPDIService.Update(registroModel);
            }
        }

        /// <summary>
        /// Queues selection for every audience linked to an access group (its indicated-for rows)
        /// or to a forum subtopic (its restrictions of type PublicoAlvo). It then saves and calls
        /// ExecuteTarefasAssincronas for the content itself. Outside mocked tests it calls
        /// RotinasEstaExecutando first.
        /// </summary>
        public void AtualizarUsuariosDoPublicoAlvo(int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo, bool testeMockado = false)
        {
            if (!testeMockado)
            {
                this.OperacoesService.RotinasEstaExecutando();
            }

            switch (tipoDeConteudo)
            {
                case EnumTipoConteudoParaOperacao.GrupoAcesso:
                    var specGrupoAcessoIndicado = CreateSpec<GrupoAcessoIndicadoParaPorIdGrupoAcessoSpec>();
                    specGrupoAcessoIndicado.DefineParameters(idConteudo);

                    var grupoAcessoIndicadoParaPublicoAlvos = GrupoAcessoIndicadoParaService.List(specGrupoAcessoIndicado, new LgPagination(0, true, Int32.MaxValue));

                    foreach (var item in grupoAcessoIndicadoParaPublicoAlvos)
                    {
                        // The stub carries the content fields, so
                        // GravarAlgoritmoDeSelecaoDeUsuarios does not return early on
                        // TipoDeConteudo Nenhum. Each queued operation is keyed by the content and
                        // the audience id.
                        var publicoAlvo = new PublicoAlvo
                        {
                            ConteudoId = idConteudo,
                            TipoDeConteudo = tipoDeConteudo,
                            Id = item.IdPublicoAlvo
                        };
                        GravarAlgoritmoDeSelecaoDeUsuarios(publicoAlvo);
                    }

                    break;
                case EnumTipoConteudoParaOperacao.ForumSubtema:
                    var specForumSubtemaRestrito = CreateSpec<ForumSubtemaRestritoParaPorIdSubtemaSpec>();
                    specForumSubtemaRestrito.DefineParameters(idConteudo, EnumForumSubtemaRestricaoTipo.PublicoAlvo);

                    var forumSubtemaRestritosParaPublicoAlvos = ForumSubtemaRestritoParaService.List(specForumSubtemaRestrito, new LgPagination(0, true, Int32.MaxValue));
                    foreach (var item in forumSubtemaRestritosParaPublicoAlvos)
                    {
                        var publicoAlvo = new PublicoAlvo
                        {
                            ConteudoId = idConteudo,
                            TipoDeConteudo = tipoDeConteudo,
                            Id = item.IdRestricao
                        };
                        GravarAlgoritmoDeSelecaoDeUsuarios(publicoAlvo);
                    }

                    break;
            }
            SaveChanges();

            // Id is 0 and IdPai is null, so ExecuteTarefasAssincronas runs the hierarchy procedure
            // without an argument and sends its operation for idConteudo and this content type.
            var conteudoAlterado = new PublicoAlvo
            {
                ConteudoId = idConteudo,
                TipoDeConteudo = tipoDeConteudo
            };
            ExecuteTarefasAssincronas(conteudoAlterado);
        }

        #region Metodos Privados

        /// <summary>
        /// Copies the editable fields from the request onto the entity. It overwrites PossuiRegras
        /// with whether any rule was sent, and turns an IdPai of 0 into null, so 0 means no parent.
        /// A non-null Regras is required, since it is turned into the returned array.
        /// </summary>
        private static RegraDePublicoAlvo[] Converta(PublicoAlvoSimplificadoComRegras entidade, PublicoAlvo publicoAlvo)
        {
            var regras = entidade.Regras.ToArray();

            publicoAlvo.Ativo = entidade.Ativo;
            publicoAlvo.PossuiRegras= entidade.Regras.Any();
            publicoAlvo.Id = entidade.Id;
            publicoAlvo.IdentificadorCliente = entidade.IdentificadorCliente;
            publicoAlvo.IdPai = (entidade.IdPai == 0) ? null : entidade.IdPai;
            publicoAlvo.Tipo = entidade.Tipo;
            publicoAlvo.TipoDeConteudo = entidade.TipoDeConteudo;
            publicoAlvo.ConteudoId = entidade.ConteudoId;

            return regras;
        }

        /// <summary>
        /// Display name for a rule value, by entity type. Most types parse Valor as an int id (0
        /// when it is not a number) and read the name through a NomePorId spec. Sexo and
        /// PerfilDeUsuario instead match the stored text, ignoring case, against Nome and
        /// Identificador, the forms written by ObterIdentificadoresRegrasSexoEPerfil, and give null
        /// when nothing matches. Types without a case give an empty string.
        /// </summary>
        private string ObtenhaValorPorIdETipo(EnumTipoDeEntidade tipoDeEntidade, string valor)
        {
            int idValor = 0;
            int.TryParse(valor, out idValor);

            ISpec spec = null;

            switch (tipoDeEntidade)
            {
                case EnumTipoDeEntidade.Cargo:
                    spec = CreateSpec<CargoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Cidade:
                    spec = CreateSpec<CidadeNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Departamento:
                    spec = CreateSpec<DepartamentoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Empresa:
                    spec = CreateSpec<EmpresaNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Estado:
                    spec = CreateSpec<EstadoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.NivelDeCargo:
                    spec = CreateSpec<NivelDeCargoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Pais:
                    spec = CreateSpec<PaisNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.PerfilDeUsuario:
                    var perfils = PerfilDeUsuarioService.List();
                    return perfils.FirstOrDefault(x => x.Identificador.Equals(valor, StringComparison.InvariantCultureIgnoreCase))?.Nome;
                case EnumTipoDeEntidade.PublicoAlvo:
                    spec = CreateSpec<PublicoAlvoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Unidade:
                    spec = CreateSpec<UnidadeNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.Sexo:
                    var sexos = SexoService.List();
                    return sexos.FirstOrDefault(x => x.Nome.Equals(valor, StringComparison.InvariantCultureIgnoreCase))?.Nome;
                case EnumTipoDeEntidade.OrgaoResponsavel:
                    spec = CreateSpec<OrgaoResponsavelNomePorIdSpec>().DefineParameters(idValor);
                    break;
                case EnumTipoDeEntidade.CentroCusto:
                    spec = CreateSpec<CentroCustoNomePorIdSpec>().DefineParameters(idValor);
                    break;
                default:
                    return string.Empty;
            }

            return (string)spec.FirstOrDefault();
        }

        /// <summary>
        /// Fills the display fields of each rule for Consulta: TipoDeValorNome from translated
        /// resources, Ordem from the numeric Tipo, and NomeValor from the value. User inclusion and
        /// exclusion rules by identifier are handled separately, with one batched lookup of user
        /// names.
        /// </summary>
        private void ObterResources(PublicoAlvoSimplificadoComRegras entidade)
        {
            // The resource keys are the enum names plus 'DiferenteTexto', which supplies the label
            // for Diferente.
            var resources = new List<string>
            {
                EnumTipoDeValorDePublicoAlvo.Contem.ToString(),
                EnumTipoDeValorDePublicoAlvo.IniciaCom.ToString(),
                "DiferenteTexto",
                EnumTipoDeValorDePublicoAlvo.Identificador.ToString(),
                EnumTipoDeValorDePublicoAlvo.TerminaCom.ToString()
            };

            var resourcesNoBd = TraducaoService.ObtenhaResource(resources);

            foreach (var regra in entidade.Regras
                .Where(x => x.TipoDeValor != EnumTipoDeValorDePublicoAlvo.Identificador ||
                            (x.Tipo != EnumTipoDeEntidade.UsuarioExcluir && x.Tipo != EnumTipoDeEntidade.UsuarioIncluir)))
            {
                // A missing translation falls back to the enum name.
                regra.TipoDeValorNome = resourcesNoBd.FirstOrDefault(resource => resource.Nome.Equals(regra.TipoDeValor.ToString()))?.Valor ??
                                        regra.TipoDeValor.ToString();
                regra.Ordem = (int) regra.Tipo;

                // Text matches show '*' as a wildcard. Example: Valor 'ana' gives '*ana*' for
                // Contem, 'ana*' for IniciaCom and '*ana' for TerminaCom.
                switch (regra.TipoDeValor)
                {
                    case EnumTipoDeValorDePublicoAlvo.Contem:
                        regra.NomeValor = "*" + regra.Valor + "*";
                        break;
                    case EnumTipoDeValorDePublicoAlvo.Diferente:
                        // Diferente replaces the label with the DiferenteTexto resource and shows
                        // the value unchanged.
                        regra.TipoDeValorNome = resourcesNoBd.FirstOrDefault(resource => resource.Nome.Equals("DiferenteTexto"))?.Valor ??
                                                regra.TipoDeValor.ToString();
                        regra.NomeValor = regra.Valor;
                        break;
                    case EnumTipoDeValorDePublicoAlvo.Identificador:
                        regra.NomeValor = ObtenhaValorPorIdETipo(regra.Tipo, regra.Valor);
                        break;
                    case EnumTipoDeValorDePublicoAlvo.IniciaCom:
                        regra.NomeValor = regra.Valor + "*";
                        break;
                    case EnumTipoDeValorDePublicoAlvo.TerminaCom:
                        regra.NomeValor = "*" + regra.Valor;
                        break;
                    default:
                        regra.NomeValor = string.Empty;
                        break;
                }
            }

            // User include and exclude rules by identifier, which are exactly the rules the filter
            // above left out.
            var regrasComUsuarios =
                entidade.Regras.Where(
                    x => x.TipoDeValor == EnumTipoDeValorDePublicoAlvo.Identificador &&
                         (x.Tipo == EnumTipoDeEntidade.UsuarioExcluir || x.Tipo == EnumTipoDeEntidade.UsuarioIncluir));

            if (regrasComUsuarios.Any())
            {
                // int.Parse throws if a user rule's Valor is not a number.
                var ids = regrasComUsuarios.Select(regra => int.Parse(regra.Valor)).ToList();

                var specUsuarioNomeId = CreateSpec<UsuarioNomeIdPorIdsSpec>();
                specUsuarioNomeId.DefineParameters(ids);

                var usuarioNomeIds = UsuarioService.ListSelect<NomeId>(specUsuarioNomeId, PaginacaoMaxima);

                foreach (var regra in regrasComUsuarios)
                {
                    regra.TipoDeValorNome = resourcesNoBd.FirstOrDefault(resource => resource.Nome.Equals(regra.TipoDeValor.ToString()))?.Valor ??
                                            regra.TipoDeValor.ToString();
                    regra.Ordem = (int) regra.Tipo;
                    // Falls back to the raw Valor when the user id is not found.
                    regra.NomeValor = usuarioNomeIds.FirstOrDefault(usuario => usuario.Id.ToString().Equals(regra.Valor))?.Nome ?? regra.Valor;
                }
            }
        }

        /// <summary>
        /// Rewrites Sexo rule values from an id to that sex's Nome, and PerfilDeUsuario values from
        /// an id to that profile's Identificador. A value that matches no id is left as it is, so
        /// an already converted value stays unchanged on a second run unless it equals one of the
        /// ids. Both lists are fetched again for each matching rule.
        /// </summary>
        private void ObterIdentificadoresRegrasSexoEPerfil(IEnumerable<RegraDePublicoAlvo> regras)
        {
            foreach (var regra in regras.Where(reg => reg.Tipo == EnumTipoDeEntidade.Sexo || reg.Tipo == EnumTipoDeEntidade.PerfilDeUsuario))
            {
                switch (regra.Tipo)
                {
                    case EnumTipoDeEntidade.Sexo:
                        var sexoEncontrado = SexoService.List().FirstOrDefault(sexo => sexo.Id.ToString() == regra.Valor);
                        regra.Valor = sexoEncontrado != null ? sexoEncontrado.Nome : regra.Valor;
                        break;
                    case EnumTipoDeEntidade.PerfilDeUsuario:
                        var perfilEncontrado = PerfilDeUsuarioService.List().FirstOrDefault(perfil => perfil.Id.ToString() == regra.Valor);
                        regra.Valor = perfilEncontrado != null ? perfilEncontrado.Identificador : regra.Valor;
                        break;
                }
            }
        }

        /// <summary>
        /// Moves the children of a removed audience up one level. Example: 3 → 7 → {10, 11};
        /// deleting 7 sets the IdPai of 10 and 11 to 3. If 7 had no parent, they become roots.
        /// </summary>
        private void AtualizarPaiDosFilhosDoPublicoAlvo(PublicoAlvo entidade)
        {
            var spec = CreateSpec<PublicoAlvoPorIdPaiSpec>()
                .DefineParameters(entidade.Id);

            var pas = List(spec, new LgPagination(0, true, int.MaxValue));

            foreach (var publicoAlvo in pas)
            {
                publicoAlvo.IdPai = entidade.IdPai;
                Update(publicoAlvo);
            }
        }

        /// <summary>
        /// Reads the product setting that allows keeping visibility, as a bool projection of
        /// PermiteManterVisibilidadeSpec.
        /// </summary>
        private bool PermiteManterVisibilidade()
        {
            var spec = CreateSpec<PermiteManterVisibilidadeSpec>();
            var verificaConfiguracao = ConfiguracaoProdutoService.FirstOrDefaultSelect<bool>(spec);
            return verificaConfiguracao;
        }

        /// <summary>
        /// Runs user selection for one audience through SeletorService and follows up on its
        /// integer result; a zero result only saves. On a non-zero result it collects linked
        /// audiences when the audience has no content or is typed as PublicoAlvo content. It runs
        /// the visibility-keeping step when that is allowed and the result is negative, and queues
        /// linked-selection and enrollment tasks. A null audience does nothing.
        /// </summary>
        private void ExecutarAlgoritmoSelecaoUsuarios(PublicoAlvo publicoAlvo, bool usuarioConfirmouPermissaoParaManterVisibilidade = false, int idUsuarioLogado = 2)
        {
            if (publicoAlvo != null)
            {
                IEnumerable<NomeIdTipo> publicoAlvos = new List<NomeIdTipo>();

                // True only when the product setting and the user's confirmation both hold, and
                // the audience is of Tipo Nenhum or is a restricted-for audience of a course or
                // trail with a positive ConteudoId. The single & always evaluates
                // PermiteManterVisibilidade; the && then short-circuits the type test.
                var deveManterVisibilidade = PermiteManterVisibilidade()
                    & usuarioConfirmouPermissaoParaManterVisibilidade
                    && (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.Nenhum
                            || (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.RestritoPara
                                    && publicoAlvo.ConteudoId > 0
                                    && (publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoOnline
                                            || publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoPresencial
                                            || publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)));

                var resultadoExecucao = SeletorService.Execute(
                    publicoAlvo.Id,
                    deveManterVisibilidade: deveManterVisibilidade,
                    IdConteudo: publicoAlvo.ConteudoId,
                    tipoConteudo: publicoAlvo.TipoDeConteudo);

                if (resultadoExecucao != 0)
                {
                    // Linked audiences are gathered when ConteudoId is 0, when TipoDeConteudo is
                    // Nenhum, or when the content type is PublicoAlvo with a positive ConteudoId.
                    // Example: an audience for course 40 skips this, while one with ConteudoId 0
                    // takes it.
                    if (!(publicoAlvo.ConteudoId > 0 && publicoAlvo.TipoDeConteudo != EnumTipoConteudoParaOperacao.Nenhum)
                        || (publicoAlvo.ConteudoId > 0 && publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.PublicoAlvo))
                    {
                        publicoAlvos = publicoAlvos.Concat(ObterVinculosDiretosIndiretosPublicoAlvo(publicoAlvo.Id, this));
                        publicoAlvos = publicoAlvos.Distinct();
                    }

                    if (deveManterVisibilidade)
                    {
                        TipoConteudoAuditado tipoAudit = TipoConteudoAuditado.PublicoAlvo;

                        var idAuditado = publicoAlvo.Id;

                        // The audit targets the content for trails and for other positive content
                        // types, name-matched to TipoConteudoAuditado, and the audience otherwise.
                        if (publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                        {
                            tipoAudit = TipoConteudoAuditado.Trilha;
                            idAuditado = publicoAlvo.ConteudoId;
                        }
                        else if (publicoAlvo.TipoDeConteudo > 0)
                        {
                            Enum.TryParse<TipoConteudoAuditado>(publicoAlvo.TipoDeConteudo.ToString(), out tipoAudit);
                            idAuditado = publicoAlvo.ConteudoId;
                        }

                        // Only a negative selector result triggers
                        // PROC_AtualizarSeguirVisibilidade. It runs on a separate connection with
                        // the command timeout, in seconds, taken from the TimeoutVisibilidade
                        // configuration, and is followed by a ManterVisibilidade audit.
                        if (resultadoExecucao < 0)
                        {
                            var chaveTimeout = "TimeoutVisibilidade";
                            var specVC = CreateSpec<ValorConfiguracaoPorChaveSpec>();
                            specVC.DefineParameters(chaveTimeout);

                            int timeoutOperation = 60;
                            int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect<string>(specVC), out timeoutOperation);

                            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
                            SqlConnection connection = new SqlConnection(connectionString);
                            connection.Open();

                            var query = @"EXEC PROC_AtualizarSeguirVisibilidade NULL, {0}";
                            query = string.Format(query, publicoAlvo.Id);

                            var rows = Dapper.SqlMapper.Execute(connection, query, commandTimeout: timeoutOperation);

                            connection.Close();
                            LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo, tipoAudit, idAuditado, AcoesAuditoria.ManterVisibilidade, idUsuarioLogado, "");
                        }
                    }

                    // With no collected audiences, this call does nothing.
                    GerarRegistrosDeTarefasAssincronas(publicoAlvo.Id, publicoAlvos, deveManterVisibilidade);
                }
                // Saves whether or not the selector reported work.
                SaveChanges();
            }
        }

        /// <summary>
        /// Same as the private ExecutarAlgoritmoSelecaoUsuarios, but for a PublicoAlvoSimplificado.
        /// It collects no linked audiences and queues no follow-up tasks; only the selector call,
        /// the visibility-keeping step and the save remain.
        /// </summary>
        private void ExecutarAlgoritmoSelecaoUsuariosSimplificado(
            PublicoAlvoSimplificado publicoAlvo,
            bool usuarioConfirmouPermissaoParaManterVisibilidade = false,
            int idUsuarioLogado = 2)
        {
            if (publicoAlvo != null)
            {
                var deveManterVisibilidade = PermiteManterVisibilidade()
                    & usuarioConfirmouPermissaoParaManterVisibilidade
                    && (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.Nenhum
                            || (publicoAlvo.Tipo == EnumTipoDePublicoAlvo.RestritoPara
                                    && publicoAlvo.ConteudoId > 0
                                    && (publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoOnline
                                            || publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.CursoPresencial
                                            || publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)));

                var resultadoExecucao = SeletorService.Execute(
                    publicoAlvo.Id,
                    deveManterVisibilidade: deveManterVisibilidade,
                    IdConteudo: publicoAlvo.ConteudoId,
                    tipoConteudo: publicoAlvo.TipoDeConteudo);

                if (resultadoExecucao != 0)
                {
                    if (deveManterVisibilidade)
                    {
                        TipoConteudoAuditado tipoAudit = TipoConteudoAuditado.PublicoAlvo;

                        var idAuditado = publicoAlvo.Id;

                        if (publicoAlvo.TipoDeConteudo == EnumTipoConteudoParaOperacao.Trilhas)
                        {
                            tipoAudit = TipoConteudoAuditado.Trilha;
                            idAuditado = publicoAlvo.ConteudoId;
                        }
                        else if (publicoAlvo.TipoDeConteudo > 0)
                        {
                            Enum.TryParse<TipoConteudoAuditado>(publicoAlvo.TipoDeConteudo.ToString(), out tipoAudit);
                            idAuditado = publicoAlvo.ConteudoId;
                        }

                        if (resultadoExecucao < 0)
                        {
                            var chaveTimeout = "TimeoutVisibilidade";
                            var specVC = CreateSpec<ValorConfiguracaoPorChaveSpec>();
                            specVC.DefineParameters(chaveTimeout);

                            int timeoutOperation = 60;
                            int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect<string>(specVC), out timeoutOperation);

                            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
                            SqlConnection connection = new SqlConnection(connectionString);
                            connection.Open();

                            var query = @"EXEC PROC_AtualizarSeguirVisibilidade NULL, {0}";
                            query = string.Format(query, publicoAlvo.Id);

                            var rows = Dapper.SqlMapper.Execute(connection, query,commandTimeout: timeoutOperation);

                            connection.Close();

                            LgStatic.Auditoria.RegistrarAuditoria(ModuloSistema.PublicoAlvo, tipoAudit, idAuditado, AcoesAuditoria.ManterVisibilidade, idUsuarioLogado, "");
                        }
                    }
                }
                SaveChanges();
            }
        }

        /// <summary>
        /// Returns the audiences linked to the given one through rules and, recursively, the links
        /// of linked audiences of type Nenhum. visitados starts with the root id, so a link back to
        /// the root is not followed. Example: 1 links to 2 (Nenhum) and to 3, and 2 links to 4. The
        /// call for 2 returns [4], so the result is [2, 4, 2, 3].
        /// </summary>
        private IEnumerable<NomeIdTipo> ObterVinculosDiretosIndiretosPublicoAlvo(int idPublicoAlvo, LgFullService<PublicoAlvo> publicoAlvoService, HashSet<int> visitados = null)
        {
            var result = new List<NomeIdTipo>();
            visitados = visitados ?? new HashSet<int> { idPublicoAlvo };

            var publicosVinculados = ObterPublicosVinculados(idPublicoAlvo, publicoAlvoService);

            // Recursion follows only linked audiences of type Nenhum, each one once, so a cycle
            // of Nenhum links ends. Each of them is added both here and again by the AddRange
            // below, so callers must de-duplicate, as ExecutarAlgoritmoSelecaoUsuarios does with
            // Distinct.
            foreach (var publico in publicosVinculados.Where(publico => publico.Tipo.Equals(EnumTipoDePublicoAlvo.Nenhum.ToString())))
            {
                if (!visitados.Add(publico.Id)) continue;

                result.Add(publico);

                var vinculos = ObterVinculosDiretosIndiretosPublicoAlvo(publico.Id, publicoAlvoService, visitados);
                result.AddRange(vinculos);
            }

            result.AddRange(publicosVinculados);
            return result;
        }

        /// <summary>
        /// Reads NomeIdTipo rows for the audiences linked to idPublicoAlvo through
        /// RegraPublicoAlvoPorTipoPublicoAlvoSpec, through the given service. Tipo comes back as
        /// text, which the caller compares with the enum name.
        /// </summary>
        private IEnumerable<NomeIdTipo> ObterPublicosVinculados(int idPublicoAlvo, LgFullService<PublicoAlvo> publicoAlvoService)
        {
            var specRegra = CreateSpec<RegraPublicoAlvoPorTipoPublicoAlvoSpec>();
            specRegra.DefinaParametros(idPublicoAlvo, false, true);

            var publicos = publicoAlvoService.ListSelect<NomeIdTipo>(specRegra, PaginacaoMaxima);
            return publicos;
        }

        /// <summary>
        /// Chooses the post-save steps by _novoProcessamentoPA. deveExecutarRotinas is not
        /// forwarded to V2, whose default of false applies, so the V2 call does not reach
        /// ExecuteTarefasAssincronas from here.
        /// </summary>
        private void TratamentosFinais(PublicoAlvoSimplificadoComRegras entidade, PublicoAlvo publicoAlvo, bool deveExecutarRotinas = true, bool deveAtualizarRegras = true, bool usuarioConfirmouManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            if (_novoProcessamentoPA)
            {
                TratamentosFinaisV2(entidade, publicoAlvo,deveAtualizarRegras:deveAtualizarRegras, usuarioConfirmouManterVisibilidade: usuarioConfirmouManterVisibilidade, idUsuarioLogado: idUsuarioLogado, testeMockado: testeMockado);
            }
            else
            {
                TratamentosFinaisV1(entidade, publicoAlvo, deveExecutarRotinas, deveAtualizarRegras, usuarioConfirmouManterVisibilidade, idUsuarioLogado, testeMockado);
            }

        }

        /// <summary>
        /// Queued path. It saves; with rule updates it then records a selection operation, treating
        /// an audience without content as its own content, plus enrollment and notice tasks.
        /// Without rule updates only the hierarchy procedure runs. Nothing happens in mocked tests.
        /// </summary>
        private void TratamentosFinaisV2(PublicoAlvoSimplificadoComRegras entidade, PublicoAlvo publicoAlvo, bool deveExecutarRotinas = false, bool deveAtualizarRegras = true, bool usuarioConfirmouManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            if (!testeMockado)
            {
                SaveChanges();
                if (deveAtualizarRegras)
                {
                    GravarAlgoritmoDeSelecaoDeUsuarios(publicoAlvo, true, idUsuarioLogado);
                    GravarRegistrosDeTarefasAssincronas(publicoAlvo, idUsuarioLogado);
                }
                else
                {
                    GravarProcDeAtualizacaoDeHierarquia(publicoAlvo);
                }

                if (deveExecutarRotinas)
                {
                    ExecuteTarefasAssincronas(publicoAlvo, idUsuarioLogado);
                }
            }
        }

        /// <summary>
        /// Inline path. It saves; with rule updates it then runs selection at once through the
        /// private overload and records enrollment and notice tasks, and otherwise it only runs the
        /// hierarchy procedure. With deveExecutarRotinas it also sends the follow-up operation.
        /// Nothing happens in mocked tests.
        /// </summary>
        private void TratamentosFinaisV1(PublicoAlvoSimplificadoComRegras entidade, PublicoAlvo publicoAlvo, bool deveExecutarRotinas = true, bool deveAtualizarRegras = true, bool usuarioConfirmouManterVisibilidade = false, int idUsuarioLogado = 2, bool testeMockado = false)
        {
            if (!testeMockado)
            {
                SaveChanges();
                if (deveAtualizarRegras)
                {
                    ExecutarAlgoritmoSelecaoUsuarios(publicoAlvo, usuarioConfirmouManterVisibilidade, idUsuarioLogado);
                    GravarRegistrosDeTarefasAssincronas(publicoAlvo);
                }
                else
                {
                    GravarProcDeAtualizacaoDeHierarquia(publicoAlvo);
                }

                if (deveExecutarRotinas)
                {
                    ExecuteTarefasAssincronas(publicoAlvo);
                }
            }
        }

        /// <summary>
        /// Reads through Dapper every UsuarioPublicoAlvo row of the audiences whose Hierarquia
        /// starts with this audience's Hierarquia, passed as a parameter to a LIKE prefix match. It
        /// returns the rows with no DataFinal as VModelUsuarioPublicoAlvo, or an empty list when
        /// there are none.
        /// </summary>
        private IEnumerable<VModelUsuarioPublicoAlvo> ObterUsuariosPublicoAlvo(PublicoAlvo publicoAlvo)
        {

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();

            DynamicParameters parameters = new DynamicParameters();
            parameters.Add("@Hierarquia", publicoAlvo.Hierarquia);

            var tsql = @"
                          select UPA.Id,UPA.IdUsuario, UPA.DataFinal, UPA.DataInicial from UsuarioPublicoAlvo UPA with(NOLOCK)
                                JOIN PublicoAlvo PA with(NOLOCK) ON UPA.IdPublicoAlvo = PA.Id
                          WHERE
                            PA.Hierarquia like (@Hierarquia + '%') 
                            ";
            var usuariosPublicoAlvo = Dapper.SqlMapper.Query<dynamic>(connection, tsql, param: parameters).ToList();
            var usuariosParaFinalizar = usuariosPublicoAlvo.Where(x => x.DataFinal == null);

            if (usuariosParaFinalizar.Count() > 0)
            {
                // The projection is lazy over the list already read, so it stays valid after the
                // connection is closed.
                var usuarios = usuariosParaFinalizar.Select(x => new VModelUsuarioPublicoAlvo
                {
                    Id = x.Id,
                    DataInicial = x.DataInicial,
                    DataFinal = x.DataFinal,
                    IdUsuario = x.IdUsuario
                });
                connection.Close();
                return usuarios;
            }

            connection.Close();

            return new List<VModelUsuarioPublicoAlvo>();
        }

        /// <summary>
        /// Returns the user ids that have an open link (dataFinal null) to any audience whose
        /// Hierarquia starts with this audience's own Hierarquia, looked up by its id. The
        /// connection is never opened here; Dapper opens and closes it for the query.
        /// </summary>
        private IEnumerable<int> ObterUsuariosPublicoAlvoIdUsuario(PublicoAlvo publicoAlvo)
        {
            var tsql = $@"
                                 SELECT UPA.IdUsuario from UsuarioPublicoAlvo UPA with(NOLOCK)
                                                          WHERE  UPA.dataFinal is null 
					                                and UPA.IdPublicoAlvo IN (
							                            select Id from PublicoAlvo pa where
							                            PA.Hierarquia like ((select Hierarquia from PublicoAlvo where id = {publicoAlvo.Id}))+ '%' )
                            ";                  

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    var idsUsuarioPublicoAlvo = Dapper.SqlMapper.Query<int>(connection, tsql).ToList();
                
                    if (idsUsuarioPublicoAlvo.Count() > 0)
                        return idsUsuarioPublicoAlvo;

                    return new List<int>();
                }
            
        }

        /// <summary>
        /// Resets the TarefasInformacao row whose Parametros equals the task id as text: Estado 0,
        /// a new DataCriacao, and a cleared DataAtualizacao and message.
        /// </summary>
        private void UpdateRegistroDaTarefaInformacaoNoBanco(ParametrosDeExecucaoOperacao tarefa)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DynamicParameters parameters = new DynamicParameters();
                parameters.Add("@IdUsuario", tarefa.IdUsuarioLogado);
                parameters.Add("@IdRotinaParametro", tarefa.Id.ToString());

                var tsql = @"update TarefasInformacao
                                    set Estado = 0,
                                    DataCriacao = getDate(),
                                    DataAtualizacao = null,
                                    MensagemDeExecucao = ''
                                    where  Parametros = @IdRotinaParametro";
                Dapper.SqlMapper.Execute(connection, tsql, param: parameters);
            }
        }

        /// <summary>
        /// Returns the TarefasInformacao rows whose Parametros equals the given id as text, mapped
        /// to TarefasDTO. Dapper opens the connection for the query.
        /// </summary>
        public List<TarefasDTO> BuscarTarefa(int idDoRegistro)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DynamicParameters parameters = new DynamicParameters();
                parameters.Add("@IdRegistro", idDoRegistro.ToString());

                string sqlQuery = $@"SELECT Id, IdUsuario, Parametros FROM TarefasInformacao (NOLOCK)
                                           WHERE Parametros = @IdRegistro";
                var tarefaInformacao = Dapper.SqlMapper.Query<TarefasDTO>(connection, sqlQuery, param: parameters).ToList();

                return tarefaInformacao;
            }
        }

        /// <summary>
        /// Returns the lowercased Valor of one Configuracao row for the key, or null when the key
        /// is absent. It is static and used from the constructor.
        /// </summary>
        private static string BuscarChave(string chave)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();


                var query = @"SELECT TOP 1 Valor
                                FROM Configuracao
                                WHERE Chave = @Chave ";

                var valor = Dapper.SqlMapper.Query<string>(connection, query, new { Chave = chave }).FirstOrDefault();

                return valor?.ToLower();
            }
        }

        /// <summary>
        /// Audiences referenced by a rule's Valor, for rules with rpa.Tipo 1, limited to visible,
        /// non-deleted audiences that have rules. The join compares PublicoAlvo.Id with the rule's
        /// Valor column.
        /// </summary>
        private static List<PublicoAlvoSimplificado> BuscarPublicosVinculadosAhRegra()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();


                var query = @"	select distinct pa.Id,
	                                Pa.IdentificadorCliente,
	                                Pa.PossuiRegras,
	                                Pa.IdPai,
	                                Pa.Ativo,
	                                Pa.Tipo,
	                                Pa.TipoDeConteudo,
	                                Pa.Id,
	                                Pa.Hierarquia
	                                from RegraDePublicoAlvo rpa
	                                inner join PublicoAlvo Pa on pa.Id = rpa.Valor and pa.visivel = 1 and pa.PossuiRegras = 1  and pa.Excluido = 0
	                                where rpa.Tipo = 1 ";

                var publicoAlvos = Dapper.SqlMapper.Query<PublicoAlvoSimplificado>(connection, query).ToList();

                return publicoAlvos;
            }
        }

        /// <summary>
        /// Audiences that are not visible, not deleted and have rules. The first part takes those
        /// tied by ConteudoId to an active curso row for TipoDeConteudo 1 or 2; the second takes
        /// all those with any other TipoDeConteudo. The two parts cannot overlap on TipoDeConteudo,
        /// so UNION ALL adds no duplicates between them.
        /// </summary>
        private static List<PublicoAlvoSimplificado> BuscarPublicosVinculadosAhConteudos()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();


                var query = @"	select distinct pa.Id,
	                                Pa.IdentificadorCliente,
	                                Pa.PossuiRegras,
	                                Pa.IdPai,
	                                Pa.Ativo,
	                                Pa.Tipo,
	                                Pa.TipoDeConteudo,
	                                Pa.Id,
	                                Pa.Hierarquia
	                                from PublicoAlvo Pa
	                                inner join curso c on c.Id = Pa.ConteudoId and Pa.TipoDeConteudo in(1,2)
	                                where c.status = 'Ativo' and pa.PossuiRegras = 1 and pa.Visivel = 0 and pa.Excluido = 0

	                                union all

	                                select distinct pa.Id,
	                                Pa.IdentificadorCliente,
	                                Pa.PossuiRegras,
	                                Pa.IdPai,
	                                Pa.Ativo,
	                                Pa.Tipo,
	                                Pa.TipoDeConteudo,
	                                Pa.Id,
	                                Pa.Hierarquia
	                                from PublicoAlvo Pa	
	                                where  pa.PossuiRegras = 1 and pa.Visivel = 0 and pa.Excluido = 0 and Pa.TipoDeConteudo not in(1,2) ";

                var publicoAlvos = Dapper.SqlMapper.Query<PublicoAlvoSimplificado>(connection, query).ToList();

                return publicoAlvos;
            }
        }

        #endregion

        /// <summary>
        /// Shape of the JSON in Observacao for linked-audience selection, with the same property
        /// names as the anonymous object serialized by GravarEventoAlgoritmoDeSelecaoVinculados.
        /// IdsPublicoAlvo is a comma-joined id list such as '3,8'.
        /// </summary>
        internal class ParametrosAlgoritmoSelecao
        {
            public string IdsPublicoAlvo { get; set; }
            public bool DeveManterVisibilidade { get; set; }
        }

        /// <summary>
        /// A TarefasInformacao row as returned by BuscarTarefa. Parametros holds the text compared
        /// with the record id.
        /// </summary>
        public class TarefasDTO
        {
            public int Id { get; set; }
            public int IdUsuario { get; set; }
            public string Parametros { get; set; }

        }
    }
}
