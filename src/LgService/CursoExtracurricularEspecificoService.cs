/*
 * Manages course offerings (CursoExtracurricularEspecifico). It lists them with their categories
 * and creates, edits, imports and deletes them, keeping their portfolio rows in step. Each
 * offering hangs off a parent CursoExtracurricular, found by name or through the offering. It owns
 * category links, instructor links, an optional training cost and PortifolioCursoExtracurricular
 * rows: rows with no curriculum hold the offering's shared data, and rows with a curriculum record
 * one student per provider. Creation and import go through ExecuteCadastro, which adds the
 * offering before its child rows and ends with SaveChanges. Editing goes through Editar, which
 * replaces instructors and categories, re-syncs portfolio rows and then rewrites the rows with no
 * curriculum through a direct SQL UPDATE.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using Dapper;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using LgEntidades;
using LgEnumeradores;
using LgEspecificacoes;
using LgModel;
using LgService;
using LgUtilitarios;
using LgValidation;
using LgVModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace LgService
{
    /// <summary>
    /// Extends LgFullService for CursoExtracurricularEspecifico. Unqualified calls such as Add,
    /// Update, Remove, List and SaveChanges act on offerings, while the sibling service properties
    /// handle courses, portfolio rows, categories, instructors and providers.
    /// </summary>
    public class CursoExtracurricularEspecificoService : LgFullService<CursoExtracurricularEspecifico>
    {
        #region Propriedades

        /// <summary>
        /// Gives typed access to the base validator; the as cast yields null when the base holds a
        /// validator of another type.
        /// </summary>
        public new CursoExtracurricularEspecificoValidation Validation => base.Validation as CursoExtracurricularEspecificoValidation;
        #endregion

        /// <summary>
        /// Adds a not-found check on top of the base lookup, but only for a non-zero id; a lookup
        /// with Id 0 skips the check and can hand a null result back to the caller.
        /// </summary>
        public override CursoExtracurricularEspecifico Find(CursoExtracurricularEspecifico entity, bool checkId = true)
        {
            var retorno = base.Find(entity, checkId);

            if(entity.Id != 0)
            {
                Validation.ValideEntidadeNaoEncontrada(retorno, entity.Id);
            }

            return retorno;
        }

        public List<VMCursoExtracurricular> Listagem(string termo = "", int? idCadastrante = null, EnumTipoDeIniciativa tipo = EnumTipoDeIniciativa.Nenhum, string fornecedor = "", EnumTipoDeSegmentacao segmentacao = EnumTipoDeSegmentacao.Nenhum, string cargaHoraria = "", DateTime? dataRealizadoDe = null, DateTime? dataRealizadoAte = null, Idioma idioma = null, LgPagination paginacao = null)
        {
            // A null idioma falls back to the current language, which then drives both the listing
            // and the per-row category names.
            Idioma idiomaSelecionado = idioma ?? ObtenhaIdiomaCorrente();

            // A null paginacao uses PaginacaoPadrao, while the per-row category lookups below use
            // PaginacaoMaxima, so the listing's page size never cuts them.
            paginacao = paginacao ?? PaginacaoPadrao;

            var spec = this.CreateSpec<CursoExtracurricularEspecificoPorTermoSpec>();
            // cargaHoraria is turned into the spec's form with ObterHorarioDecimal before
            // filtering, and each returned row is reformatted with ObterHorarioDecimalEmString
            // further down.
            spec.DefineParameters(termo, idCadastrante, tipo, fornecedor, segmentacao, UtilitarioDeParametros.ObterHorarioDecimal(cargaHoraria), dataRealizadoDe, dataRealizadoAte, idiomaSelecionado);

            var retorno = this.ListSelect<VMCursoExtracurricular>(spec, paginacao);

            // A null result skips the decoration below and is returned as null, not as an empty
            // list.
            if (retorno != null)
            {
                foreach (var item in retorno)
                {
                    // Runs one category query per listed row, so a page of 20 offerings costs 20
                    // extra queries.
                    var specCategoria = this.CreateSpec<CursoExtracurricularCursoCategoriaNomeIdPorIdCursoExtracurricularEspecificoSpec>();

                    specCategoria.DefineParameters(item.Id, idiomaSelecionado);

                    // A result that is not a List<NomeId> becomes null through as, and the next
                    // line replaces it with an empty list, so Categoria is never null.
                    var retCategorias = specCategoria.List(PaginacaoMaxima) as List<NomeId>;

                    item.Categoria = retCategorias != null ? retCategorias : new List<NomeId>();

                    // The same reformatting is applied by Consultar and ListagemParticipantes to
                    // their rows.
                    item.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(item.CargaHoraria);

                    // Status is replaced by what ObtenhaResource returns for it, as in every other
                    // listing and lookup here.
                    item.Status = ObtenhaResource(item.Status);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Listing variant that filters by provider ids and category ids instead of single values.
        /// The category filter acts twice: once as ids passed to the listing spec, and again on
        /// each row, where rows left without matching categories are dropped.
        /// </summary>
        public List<VMCursoExtracurricular> Listagem(string termo = "", int? idCadastrante = null, IEnumerable<int> fornecedores = null, IEnumerable<int> categorias = null, DateTime? dataRealizadoDe = null, DateTime? dataRealizadoAte = null, Idioma idioma = null, LgPagination paginacao = null)
        {
            Idioma idiomaSelecionado = idioma ?? ObtenhaIdiomaCorrente();

            paginacao = paginacao ?? PaginacaoPadrao;

            // Null filter lists become empty, so Any() and the specs can be called without null
            // checks; an empty categorias switches the category filtering off.
            fornecedores = fornecedores ?? new List<int>();
            categorias = categorias ?? new List<int>();

            var idsCursoCategoriaUnica = new List<int>();

            if (categorias.Any())
            {
                // Resolves the chosen categories to the ids that
                // CursoExtracurricularPorCategoriaSpec returns through the category-link service;
                // with no categories the list stays empty.
                var specCurso = CreateSpec<CursoExtracurricularPorCategoriaSpec>();

                specCurso.DefineParameters(categorias);

                idsCursoCategoriaUnica = CursoExtracurricularCursoCategoriaService.ListSelect<int>(specCurso, PaginacaoMaxima);
            }

            var spec = CreateSpec<CursoExtracurricularEspecificoListagemPorTermo>();

            // Passes the resolved ids, not the raw category ids, together with the provider ids
            // and the date range.
            spec.DefineParameters(termo, idCadastrante, fornecedores, idsCursoCategoriaUnica, dataRealizadoDe, dataRealizadoAte, idiomaSelecionado);

            var retorno = this.ListSelect<VMCursoExtracurricular>(spec, paginacao);

            if (retorno != null)
            {
                foreach (var item in retorno)
                {

                    var resultado = new List<NomeId>();

                    //Se possuir categoria buscar pelos cursos que possuem elas
                    if (categorias.Any())
                    {
                        // With a filter, each row's categories are loaded by offering and by the
                        // filter list, which is what the drop step further down tests.
                        var specCategoria = CreateSpec<CursoExtracurricularCursoCategoriaNomeIdPorCursoExtracurricularEspecificoECategoriaSpec>();
                        specCategoria.DefineParameters(item.Id, categorias, idiomaSelecionado);
                        resultado = specCategoria.List(PaginacaoMaxima) as List<NomeId>;
                    }
                    else
                    {
                        // Without a filter, all of the row's categories are loaded, as in the
                        // first Listagem.
                        var specCategoria = CreateSpec<CursoExtracurricularCursoCategoriaNomeIdPorIdCursoExtracurricularEspecificoSpec>();
                        specCategoria.DefineParameters(item.Id, idiomaSelecionado);
                        resultado = specCategoria.List(PaginacaoMaxima) as List<NomeId>;
                    }

                    // A failed as cast leaves null, and that is replaced by an empty list, so the
                    // Any() test below never meets a null.
                    item.Categoria = resultado != null ? resultado : new List<NomeId>();

                    item.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(item.CargaHoraria);

                    item.Status = ObtenhaResource(item.Status);
                }

                if (categorias.Any())
                {
                    // Drops rows whose filtered category list came back empty. This runs after
                    // paging, so a page of 10 with 3 rows lacking a match returns 7 rows.
                    retorno = retorno.Where(curso => curso.Categoria.Any()).ToList();
                }
            }


            return retorno;
        }

        /// <summary>
        /// Creates an offering. It reuses the course with the same name when one exists and creates
        /// it otherwise. The new offering always gets its template portfolio rows.
        /// </summary>
        public object Cadastro(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, bool testeMockado = false)
        {
            // When a course with this name is found, its stored NaoPermitirUsuarioAlterar is kept;
            // the request's flag is only used when a new course is created.
            var spec = this.CreateSpec<CursoExtracurricularPorNomeSpec>();

            spec.DefineParameters(entidade.Nome);

            var cursoExtracurricular = spec.FirstOrDefault() as CursoExtracurricular;

            if (cursoExtracurricular == null)
            {
                cursoExtracurricular = new CursoExtracurricular
                {
                    Nome = entidade.Nome,
                    NaoPermitirUsuarioAlterar = entidade.NaoPermitirUsuarioAlterar
                };

                // The course returned by the course service is the one the offering and all its
                // child rows reference.
                cursoExtracurricular = CursoExtracurricularService.Add(cursoExtracurricular);
            }

            return ExecuteCadastro(entidade, usuarioLogado, cursoExtracurricular);
        }

        /// <summary>
        /// Import path used by CadastrarOuEditar. Unlike Cadastro, it never looks a course up by
        /// name, so each import that matches no offering creates a new parent course, even when a
        /// course with that name exists.
        /// </summary>
        private object ExecuteCadastroImportacao(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado)
        {
            var cursoExtracurricular = new CursoExtracurricular
            {
                Nome = entidade.Nome,
                NaoPermitirUsuarioAlterar = entidade.NaoPermitirUsuarioAlterar
            };

            cursoExtracurricular = CursoExtracurricularService.Add(cursoExtracurricular);

            return ExecuteCadastro(entidade, usuarioLogado, cursoExtracurricular);
        }

        /// <summary>
        /// Builds the offering and every child row, then commits them with one SaveChanges at the
        /// end; both Cadastro and the import path end here.
        /// </summary>
        private object ExecuteCadastro(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, CursoExtracurricular cursoExtracurricular)
        {
            var cursoExtracurricularEspecifico = new CursoExtracurricularEspecifico
            {
                IdCursoExtracurricular = cursoExtracurricular.Id,
                CursoExtracurricular = cursoExtracurricular,
            };

            // The offering is added first because each child row built below takes its Id and a
            // reference to it.
            cursoExtracurricularEspecifico = Add(cursoExtracurricularEspecifico);

            // Provider names are resolved once here, and this one list feeds every portfolio row
            // the offering gets.
            var fornecedores = TratarFornecedor(entidade.Fornecedores);

            // Passing true makes TratarPortifolio write one row without curriculum per provider
            // even when students are sent, then one row per provider for each student.
            TratarPortifolio(entidade, usuarioLogado, cursoExtracurricular, cursoExtracurricularEspecifico, fornecedores, true);
            TratarInstrutores(entidade.Instrutores, cursoExtracurricular, cursoExtracurricularEspecifico);
            TratarCategorias(entidade.Categorias, cursoExtracurricular, cursoExtracurricularEspecifico);

            // A cost is only added when the request carries cost data; on creation there is no
            // stored cost to change or delete, unlike TratarCusto during an edit.
            if (entidade.Custo != null && entidade.Custo.PossuiDadosPreenchido())
                AdicionarCustoCursoTecnico(entidade.Custo, cursoExtracurricularEspecifico);

            // Commits everything added above in one call, and the new offering is returned.
            SaveChanges();

            return cursoExtracurricularEspecifico;
        }

        //Tratamento de Curso Ténico
        private void TratarCusto(VMCustoTreinamento entidadeVM, CursoExtracurricularEspecifico cursoExtracurricularEspecifico)
        {
            // Reconciles the stored cost with the form. Stored cost plus a filled form updates it,
            // no stored cost plus a filled form adds one, and a stored cost plus an empty or null
            // form deletes it.
            var spec = CreateSpec<CustoTreinamentoTecnicoSpec>();
            spec.DefineParameters(cursoExtracurricularEspecifico.Id);
            var custoTreinamento = CustoTreinamentoTecnico.FirstOrDefault(spec);

            // True for a null form or for one whose PossuiDadosPreenchido returns false.
            var entNaoPossuiDada = entidadeVM == null || entidadeVM != null && !entidadeVM.PossuiDadosPreenchido();
            var custoTreinamentoPossuiDado = custoTreinamento != null;

            if (!entNaoPossuiDada && custoTreinamentoPossuiDado)
            {
                //Se o curso possui custo e no form contem dados preenchido, devemos alterar o custo do curso
                AlterarCustoCursoTecnico(entidadeVM, custoTreinamento);
            }
            else if (!entNaoPossuiDada && !custoTreinamentoPossuiDado)
            {
                //Se o curso não possui custo e no form contem dados preenchido, devemos criar o curso.
                AdicionarCustoCursoTecnico(entidadeVM, cursoExtracurricularEspecifico);
            }
            else if (entNaoPossuiDada && custoTreinamentoPossuiDado)
            {
                // An emptied form removes the stored cost; the fourth case, an empty form with no
                // stored cost, falls through with no change.
                ExcluirCustoCursoTecnico(custoTreinamento);
            }
        }

        /// <summary>
        /// Overwrites currency and amount on the stored cost. Both nullable form values must have a
        /// value, or .Value throws InvalidOperationException.
        /// </summary>
        private void AlterarCustoCursoTecnico(VMCustoTreinamento dadosVM, CustoTreinamentoTecnico custoTreinamento)
        {
            custoTreinamento.IdMoedaOficial = dadosVM.IdMoedaOficial.Value;
            custoTreinamento.Custo = dadosVM.CustoTreinamento.Value;

            CustoTreinamentoTecnico.Update(custoTreinamento);
        }

        private void ExcluirCustoCursoTecnico(CustoTreinamentoTecnico custoTreinamento)
        {
            CustoTreinamentoTecnico.Remove(custoTreinamento);
        }

        /// <summary>
        /// Same precondition as AlterarCustoCursoTecnico: both nullable values must be set. The new
        /// cost row is keyed by the offering's Id.
        /// </summary>
        private void AdicionarCustoCursoTecnico(VMCustoTreinamento entidade, CursoExtracurricularEspecifico cursoExtracurricularEspecifico)
        {
            var custoTreinamento = new CustoTreinamentoTecnico
            {
                Custo = entidade.CustoTreinamento.Value,
                IdExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                IdMoedaOficial = entidade.IdMoedaOficial.Value
            };

            CustoTreinamentoTecnico.Add(custoTreinamento);
        }

        /// <summary>
        /// Builds the full view of one offering: general data, categories, instructors, providers
        /// and cost, with an empty student list.
        /// </summary>
        internal object Consultar(int id)
        {
            try
            {
                var specVM = CreateSpec<CursoExtracurricularEspecificoDadosGeraisPorIdSpec>();
                // A null language is passed here and to the category spec below, whereas the
                // listings always pass a language.
                specVM.DefineParameters(id, null);
                var resultado = FirstOrDefaultSelect<VMCursoExtracurricularCompleto>(specVM);
                // The not-found check runs before resultado is used for the first time.
                Validation.ValideEntidadeNaoEncontrada(resultado, id);
                resultado.Status = ObtenhaResource(resultado.Status);

                resultado.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(resultado.CargaHoraria);

                var specCategoria = CreateSpec<CursoExtracurricularCursoCategoriaNomeIdPorIdCursoExtracurricularEspecificoSpec>();
                specCategoria.DefineParameters(id, null);
                // As in the listings, a failed as cast is replaced with an empty list on the next
                // line, and the same applies to instructors and providers.
                var retCategorias = specCategoria.List(PaginacaoMaxima) as List<NomeId>;

                resultado.Categorias = retCategorias != null ? retCategorias : new List<NomeId>();

                var specInstrutor = CreateSpec<InstrutorExtracurricularNomeIdPorCursoExtracurricularEspecificoSpec>();
                specInstrutor.DefineParameters(id);
                var retInstrutor = InstrutorExtracurricularService.ListSelect<NomeId>(specInstrutor, PaginacaoMaxima);

                resultado.Instrutores = retInstrutor != null ? retInstrutor : new List<NomeId>();

                var specFornecedor = CreateSpec<InstituicaoExtracurricularNomeIdPorIdCursoExtracurricularEspecificoSpec>();
                specFornecedor.DefineParameters(id);
                var result = InstituicaoExtracurricularService.ListSelect<NomeId>(specFornecedor, PaginacaoMaxima);

                resultado.Fornecedores = result != null ? result : new List<NomeId>();

                //Obter custo de treinamento básico
                var specCustoTreinamento = CreateSpec<CustoTreinamentoTecnicoSpec>();
                // The cost is looked up by resultado.Id, the id read back from the database, and
                // VMCustoTreinamento.Preencher gets the entity even when none was found.
                specCustoTreinamento.DefineParameters(resultado.Id);
                var custoEntidade = CustoTreinamentoTecnico.FirstOrDefault(specCustoTreinamento);
                resultado.Custo = VMCustoTreinamento.Preencher(custoEntidade);

                // Students are not loaded here; ListagemParticipantes lists them separately and by
                // page.
                resultado.Alunos = new List<VMAluno>();

                return resultado;
            }
            catch (ContextLgValidationException ex)
            {
                // Validation errors are thrown again with their type kept, so callers can still
                // tell them apart.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception is replaced by a plain Exception carrying only its message,
                // so callers lose its type and inner exception; the same handling repeats in the
                // methods below.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Edits an offering in place. It re-points the offering to its parent course, re-syncs
        /// portfolio rows, replaces instructors and categories, rewrites the rows with no
        /// curriculum through SQL and reconciles the cost. The method calls no SaveChanges itself,
        /// while TratarAlteracoesCurso's SQL runs at once on its own connection.
        /// </summary>
        internal object Editar(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, bool testeMockado = false)
        {
            try
            {
                // Find already checks not-found for a non-zero id; the explicit check also covers
                // Id 0.
                var cursoExtracurricularEspecifico = Find(new CursoExtracurricularEspecifico { Id = entidade.Id });
                Validation.ValideEntidadeNaoEncontrada(cursoExtracurricularEspecifico, entidade.Id);

                // With a positive id this returns the offering's current parent. Editing the name
                // therefore renames that shared course for every offering under it, and a new
                // course is created only when no parent is found.
                var cursoExtracurricular = BuscarCursoExtraCurricular(entidade);

                if (cursoExtracurricular == null)
                {
                    cursoExtracurricular = new CursoExtracurricular
                    {
                        Nome = entidade.Nome,
                        NaoPermitirUsuarioAlterar = entidade.NaoPermitirUsuarioAlterar
                    };

                    cursoExtracurricular = CursoExtracurricularService.Add(cursoExtracurricular);
                }
                else
                {
                    cursoExtracurricular.Nome = entidade.Nome;
                    cursoExtracurricular.NaoPermitirUsuarioAlterar = entidade.NaoPermitirUsuarioAlterar;
                    CursoExtracurricularService.Update(cursoExtracurricular);
                }
                
                // Both the id and the reference are set, so the offering points at the course
                // found or added just above.
                cursoExtracurricularEspecifico.CursoExtracurricular = cursoExtracurricular;
                cursoExtracurricularEspecifico.IdCursoExtracurricular = cursoExtracurricular.Id;
                cursoExtracurricularEspecifico = Update(cursoExtracurricularEspecifico);

                // Resolved once here for the portfolio rows; TratarAlteracoesCurso resolves the
                // same names again.
                var fornecedores = TratarFornecedor(entidade.Fornecedores);

                TratarPortifolioEdicao(entidade, usuarioLogado, cursoExtracurricular, cursoExtracurricularEspecifico, fornecedores);

                // Instructors and categories are replaced wholesale: all stored links of the
                // offering are removed, then one is added per request entry, so an empty request
                // list clears them.
                RemoverInstrutores(cursoExtracurricularEspecifico.Id);
                TratarInstrutores(entidade.Instrutores, cursoExtracurricular, cursoExtracurricularEspecifico);

                RemoverCategorias(cursoExtracurricularEspecifico.Id);
                TratarCategorias(entidade.Categorias, cursoExtracurricular, cursoExtracurricularEspecifico);

                // Writes the request's workload, dates, segmentation, origin, level, type and
                // first provider to the offering's rows with no curriculum.
                TratarAlteracoesCurso(entidade);

                // The cost goes through the reconcile path, since an edit may add, change or
                // remove it.
                TratarCusto(entidade.Custo, cursoExtracurricularEspecifico);

                return true;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the offering along with its participants, categories and instructors, and also
        /// its parent course when no other offering of that course is left.
        /// </summary>
        public object Remocao(int id)
        {
            try
            {
                // Find checks not-found for the non-zero id before anything is removed.
                var cursoExtracurricularEspecifico = Find(new CursoExtracurricularEspecifico { Id = id });

                var spec = CreateSpec<CursoExtracurricularPorCursoExtracurricularEspecificoSpec>();
                spec.DefineParameters(id);

                // The parent course is read before any removal, because its Id is needed for the
                // sibling check below.
                var cursoExtracurricular = CursoExtracurricularService.FirstOrDefault(spec);

                // Child rows go before the offering: portfolio rows, category links and instructor
                // links.
                RemoverParticipantes(id);
                RemoverCategorias(id);
                RemoverInstrutores(id);

                var specOfertas = CreateSpec<CursoExtracurricularEspecificoPorCursoExtracurricularSpec>();
                specOfertas.DefineParameters(cursoExtracurricular.Id);

                // The parent course is removed only when every offering listed for it is this one.
                // Offerings {7} while removing 7 remove the course, {7, 9} keep it, and an empty
                // list also satisfies All.
                if (List(specOfertas, PaginacaoMaxima).All(oferta => oferta.Id == id))
                    CursoExtracurricularService.Remove(cursoExtracurricular);
                Remove(cursoExtracurricularEspecifico);

                // Returns the parent course whether or not it was removed; no SaveChanges is
                // called here.
                return cursoExtracurricular;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs AdicionarParticipantes and then SaveChanges; AdicionarParticipantes itself calls no
        /// SaveChanges.
        /// </summary>
        public object AdicionarParticipantesComSave(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, bool testeMockado = false)
        {
            var adicionar = AdicionarParticipantes(entidade, usuarioLogado, testeMockado);
            SaveChanges();
            return adicionar;
        }

        /// <summary>
        /// Adds students to an existing offering, taking course data from its first stored
        /// portfolio row instead of the request wherever such a row exists.
        /// </summary>
        internal object AdicionarParticipantes(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, bool testeMockado = false)
        {
            try
            {
                var cursoExtracurricularEspecifico = Find(new CursoExtracurricularEspecifico { Id = entidade.Id });

                // Find already checked the non-zero case; this check also covers Id 0.
                Validation.ValideEntidadeNaoEncontrada(cursoExtracurricularEspecifico, entidade.Id);

                ObterDadosGerais(entidade, cursoExtracurricularEspecifico, out var cursoExtracurricular, out var portifolioCursoExtracurricular, out var fornecedor);
                // With a stored row, that row's provider alone is used for the new students;
                // otherwise the request's providers are resolved. false means rows without
                // curriculum are written only when no students are sent.
                TratarPortifolio(entidade, usuarioLogado, cursoExtracurricular, cursoExtracurricularEspecifico, fornecedor == null ? TratarFornecedor(entidade.Fornecedores) : new List<InstituicaoExtracurricular>() { fornecedor }, false);

                return true;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fills the view model from the first stored portfolio row of the offering, so the new
        /// students inherit its workload, dates, status and segmentation. An offering with no
        /// portfolio rows keeps the request's own data, and fornecedor is null.
        /// </summary>
        private void ObterDadosGerais(VMCursoExtracurricularCompleto entidade, CursoExtracurricularEspecifico cursoExtracurricularEspecifico, out CursoExtracurricular cursoExtracurricular, out PortifolioCursoExtracurricular portifolio, out InstituicaoExtracurricular fornecedor)
        {
            var specCursoCurric = CreateSpec<CursoExtracurricularPorCursoExtracurricularEspecificoSpec>();
            // The course lookup is keyed by entidade.Id and the row lookup below by the found
            // offering's Id. AdicionarParticipantes found that offering by entidade.Id, so both
            // lookups point at the same offering.
            specCursoCurric.DefineParameters(entidade.Id);

            cursoExtracurricular = specCursoCurric.FirstOrDefault() as CursoExtracurricular;

            var specPortifolio = CreateSpec<PortifolioCursoExtracurricularPorCursoEspecificoSpec>();
            specPortifolio.DefineParameters(cursoExtracurricularEspecifico.Id);

            // Takes whichever row the spec returns first.
            portifolio = specPortifolio.FirstOrDefault() as PortifolioCursoExtracurricular;

            fornecedor = null;
            // With no row, fornecedor stays null and the request's fields are left as sent.
            if (portifolio == null) return;

            var specFornecedor = CreateSpec<SpecFindById<InstituicaoExtracurricular>>();
            // The provider is loaded by the row's IdInstituicaoExtracurricular.
            specFornecedor.DefineParameters(portifolio.IdInstituicaoExtracurricular);

            fornecedor = specFornecedor.FirstOrDefault() as InstituicaoExtracurricular;

            EnumTipoDeSegmentacao segmentacaoEnum = EnumTipoDeSegmentacao.Nenhum;
            // TryParse's result is ignored. A failed parse sets the value to the enum's zero
            // value, so Segmentacao then becomes "0".
            Enum.TryParse(portifolio.Segmentacao, out segmentacaoEnum);

            entidade.CargaHoraria = UtilitarioDeParametros.ObterHorario(portifolio.CargaHoraria);
            entidade.DataConclusao = portifolio.DataConclusao;
            entidade.Origem = portifolio.Origem;
            // Stored as a name but placed in the view model as numeric text. TratarSegmentacao
            // turns that text back into a name when rows are written.
            entidade.Segmentacao = ((int)segmentacaoEnum).ToString();
            entidade.Status = portifolio.Status;
            entidade.Nivel = portifolio.Nivel;
            // The row's Tipo goes into TipoDoCurso, the field TratarPortifolio reads when it
            // creates rows.
            entidade.TipoDoCurso = portifolio.Tipo;
            entidade.DataInicio = portifolio.DataInicio;
            entidade.DataReteste = portifolio.DataReteste;
        }

        /// <summary>
        /// Lists the students of one offering, filtered by nomeAluno. Unlike Listagem, a null
        /// paginacao is passed to the spec as is.
        /// </summary>
        public List<VMAlunoPortifolio> ListagemParticipantes(int idCursoExtracurricularEspecifico, string nomeAluno = "", LgPaginacao paginacao = null)
        {
            var spec = CreateSpec<VMAlunoPortifolioPorCursoENomeAlunoSpec>();
            spec.DefineParameters(idCursoExtracurricularEspecifico, nomeAluno, null);

            var resultado = spec.List(paginacao) as List<VMAlunoPortifolio>;

            foreach (var item in resultado)
            {
                // A row with no start date shows its completion date instead; TratarAlunos applies
                // the same fallback when it writes rows.
                item.DataInicio = (item.DataInicio) ?? item.DataConclusao;
                item.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(item.CargaHoraria);

                item.Status = ObtenhaResource(item.Status);
            }

            return resultado;
        }

        //Apaga os alunos de acordo com seus id's
        internal object RemoverParticipantes(List<int> idPortifolios, bool testeMockado = false)
        {
            try
            {
                // Removes the portfolio rows whose ids are listed; no SaveChanges is called here.
                var spec = CreateSpec<PortifolioCursoExtracurricularPorIdsSpec>();
                spec.DefineParameters(idPortifolios);
                PortifolioCursoExtracurricularService.RemoveRange(spec);

                return true;
            }            
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Import entry point. It looks for an existing offering with the request's name, first
        /// provider name and workload in the current language, edits it when found and creates one
        /// otherwise.
        /// </summary>
        public object CadastrarOuEditar(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, bool testeMockado = false)
        {
            try
            {
                var idioma = ObtenhaIdiomaCorrente();

                // First throws on an empty provider list, and ArgumentNullException on a null one;
                // either surfaces as a plain Exception through the catch below.
                var fornecedor = entidade.Fornecedores.First().Nome;
                var cargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria);

                var spec = CreateSpec<CursoExtracurricularEspecificoPorTermoSpec>();
                // Reuses the listing spec with only name, provider and workload set, so that
                // spec's matching rules decide what counts as the same offering.
                spec.DefineParameters(entidade.Nome, null, EnumTipoDeIniciativa.Nenhum, fornecedor, EnumTipoDeSegmentacao.Nenhum, cargaHoraria, null, null, idioma);
                
                // Only the first match is taken when several offerings fit.
                var cursoExtracurricularEspecifico = this.FirstOrDefaultSelect<VMCursoExtracurricular>(spec);

                if(cursoExtracurricularEspecifico != null)
                {
                    // Copying the found id lets Editar load and update that offering.
                    entidade.Id = cursoExtracurricularEspecifico.Id;
                    return Editar(entidade, usuarioLogado);
                }
                else
                {
                    // The create branch saves inside ExecuteCadastro, while the edit branch calls
                    // no SaveChanges.
                    return ExecuteCadastroImportacao(entidade, usuarioLogado);
                }
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }            
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #region Métodos privados de suporte aos serviços

        /// <summary>
        /// Removes every portfolio row the spec returns for the offering; Remocao runs this before
        /// removing the offering itself.
        /// </summary>
        private void RemoverParticipantes(int idCursoExtracurricularEspecifico, bool testeMockado = false)
        {
            var spec = CreateSpec<PortifolioCursoExtracurricularPorCursoEspecificoSpec>();
            spec.DefineParameters(idCursoExtracurricularEspecifico);

            PortifolioCursoExtracurricularService.RemoveRange(spec);
        }

        private void RemoverCategorias(int idCursoExtracurricularEspecifico)
        {
            var spec = CreateSpec<CursoExtracurricularCursoCategoriaPorIdCursoExtracurricularEspecificoSpec>();

            spec.DefineParameters(idCursoExtracurricularEspecifico);

            // Removes all category links of the offering; Editar calls this before re-adding them
            // from the request.
            CursoExtracurricularCursoCategoriaService.RemoveRange(spec);
        }

        private void RemoverInstrutores(int idCursoExtracurricularEspecifico)
        {
            var spec = CreateSpec<InstrutorExtracurricularPorCursoExtracurricularEspecificoSpec>();

            spec.DefineParameters(idCursoExtracurricularEspecifico);

            // Removes all instructor links of the offering; Editar calls this before re-adding
            // them from the request.
            CursoExtracurricularInstrutorService.RemoveRange(spec);
        }

        /// <summary>
        /// Only adds rows and never updates them. It writes rows with no curriculum, one per
        /// provider, then rows for each sent student who has none yet for this offering, again one
        /// per provider.
        /// </summary>
        private void TratarPortifolio(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, CursoExtracurricular cursoExtracurricular, CursoExtracurricularEspecifico cursoExtracurricularEspecifico, IEnumerable<InstituicaoExtracurricular> fornecedores, bool ehCadastroDeCurso = false)
        {
            // ehCadastroDeCurso true or an empty Alunos writes the rows without curriculum;
            // students sent with false write none.
            var ehCadastroDeCursoServico = !entidade.Alunos.Any() || ehCadastroDeCurso;

            if(ehCadastroDeCursoServico)
            {
                foreach (var fornecedor in fornecedores)
                {
                    // These rows take every value from the request and carry no curriculum,
                    // student date or grade.
                    var portifolioCursoExtracurricular = new PortifolioCursoExtracurricular
                    {
                        CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria),
                        IdCursoExtracurricular = cursoExtracurricular.Id,
                        CursoExtracurricular = cursoExtracurricular,
                        DataConclusao = entidade.DataConclusao,
                        IdInstituicaoExtracurricular = fornecedor.Id,
                        InstituicaoExtracurricular = fornecedor,
                        Status = entidade.Status,
                        Origem = entidade.Origem,
                        Segmentacao = TratarSegmentacao(entidade.Segmentacao),
                        IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                        CursoExtracurricularEspecifico = cursoExtracurricularEspecifico,
                        DataCadastro = DateTime.Now,
                        IdCadastrante = usuarioLogado.Id,
                        Nivel = entidade.Nivel,
                        Tipo = entidade.TipoDoCurso,
                        DataInicio = entidade.DataInicio,
                        DataReteste = entidade.DataReteste
                    };

                    portifolioCursoExtracurricular = PortifolioCursoExtracurricularService.Add(portifolioCursoExtracurricular);
                }
            }

            if (entidade.Alunos.Any())
            {
                foreach (var aluno in entidade.Alunos)
                {
                    var curriculo = new Curriculo
                    {
                        IdUsuario = aluno.IdUsuario
                    };

                    // Each student's curriculum comes from CurriculoService.Cadastrar for the
                    // student's user id, and its Id keys the existing-row check below.
                    curriculo = CurriculoService.Cadastrar(curriculo) as Curriculo;

                    var spec = CreateSpec<PortifolioCursoExtracurricularPorCurriculoECursoExtracurricularEspecificoSpec>();
                    // The lookup uses entidade.Id as the offering id, together with the curriculum
                    // id.
                    spec.DefineParameters(entidade.Id, curriculo.Id);

                    var portifolio = PortifolioCursoExtracurricularService.FirstOrDefault(spec);

                    // A student who already has any row for this offering gets nothing new, even
                    // if new providers were sent.
                    if (portifolio == null)
                    {
                        foreach (var fornecedor in fornecedores)
                        {
                            // Student rows take completion date, start date and grade from the
                            // student, store an empty status as "Aprovado", and take the rest from
                            // the request.
                            var portifolioCursoExtracurricular = new PortifolioCursoExtracurricular
                            {
                                CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria),
                                IdCursoExtracurricular = cursoExtracurricular.Id,
                                CursoExtracurricular = cursoExtracurricular,
                                DataConclusao = aluno.DataConclusao,
                                IdInstituicaoExtracurricular = fornecedor.Id,
                                InstituicaoExtracurricular = fornecedor,
                                Status = string.IsNullOrEmpty(aluno.Status) ? "Aprovado" : aluno.Status,
                                IdCurriculo = curriculo.Id,
                                Curriculo = curriculo,
                                Origem = entidade.Origem,
                                Segmentacao = TratarSegmentacao(entidade.Segmentacao),
                                IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                                CursoExtracurricularEspecifico = cursoExtracurricularEspecifico,
                                DataCadastro = DateTime.Now,
                                IdCadastrante = usuarioLogado.Id,
                                Nota = aluno.Nota,
                                Nivel = entidade.Nivel,
                                Tipo = entidade.TipoDoCurso,
                                DataInicio = aluno.DataInicio,
                                DataReteste = entidade.DataReteste
                            };

                            portifolioCursoExtracurricular = PortifolioCursoExtracurricularService.Add(portifolioCursoExtracurricular);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which rows an edit rewrites: the request's students, the stored students, or,
        /// for an offering with no students, the stored portfolio rows changed in place.
        /// </summary>
        private void TratarPortifolioEdicao(VMCursoExtracurricularCompleto entidade, IUsuario usuarioLogado, CursoExtracurricular cursoExtracurricular, CursoExtracurricularEspecifico cursoExtracurricularEspecifico, IEnumerable<InstituicaoExtracurricular> fornecedores)
        {
            if (!entidade.Alunos.Any())
            {
                var specAlunos = CreateSpec<VMAlunoPorCursoENomeAlunoSpec>();
                specAlunos.DefineParameters(entidade.Id, "", null);

                // Stored students are read so that an edit sent without a student list still
                // re-syncs their rows with the new course data.
                var alunos = specAlunos.List(PaginacaoMaxima) as List<VMAluno>;

                if (alunos == null || !alunos.Any())
                {
                    var spec = CreateSpec<PortifolioCursoExtracurricularPorCursoEspecificoSpec>();
                    spec.DefineParameters(cursoExtracurricularEspecifico.Id);

                    // The rows are changed in place, with no Update call in this method.
                    var portifolio = spec.List(PaginacaoMaxima) as IEnumerable<PortifolioCursoExtracurricular>;

                    // Every provider pass overwrites every row, so all rows end with the last
                    // provider. Providers A and B over rows r1 and r2 leave both rows on B.
                    foreach (var fornecedor in fornecedores)
                    {
                        foreach (var item in portifolio)
                        {
                            item.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria);
                            item.IdCursoExtracurricular = cursoExtracurricular.Id;
                            item.CursoExtracurricular = cursoExtracurricular;
                            item.DataConclusao = entidade.DataConclusao;
                            item.IdInstituicaoExtracurricular = fornecedor.Id;
                            item.InstituicaoExtracurricular = fornecedor;
                            item.Status = entidade.Status;
                            item.Origem = entidade.Origem;
                            item.Segmentacao = TratarSegmentacao(entidade.Segmentacao);
                            item.IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id;
                            item.CursoExtracurricularEspecifico = cursoExtracurricularEspecifico;
                            // DataCadastro and IdCadastrante are reset to now and to the editing
                            // user on every row.
                            item.DataCadastro = DateTime.Now;
                            item.IdCadastrante = usuarioLogado.Id;
                            item.Nivel = entidade.Nivel;
                            item.Tipo = entidade.Tipo;
                            item.DataInicio = entidade.DataInicio;
                            item.DataReteste = entidade.DataReteste;
                            item.Nota = item.Nota;
                        }
                    }                    
                }
                else
                {
                    // The stored students go through the same create-or-update pairing as students
                    // sent in the request.
                    TratarAlunos(entidade, alunos, usuarioLogado, cursoExtracurricular, cursoExtracurricularEspecifico, fornecedores);
                }
            }
            else
            {
                TratarAlunos(entidade, entidade.Alunos, usuarioLogado, cursoExtracurricular, cursoExtracurricularEspecifico, fornecedores);
            }
        }

        /// <summary>
        /// For each student, creates or updates one row per provider, pairing providers with the
        /// student's stored rows in list order.
        /// </summary>
        private void TratarAlunos(VMCursoExtracurricularCompleto entidade, IEnumerable<VMAluno> alunos, IUsuario usuarioLogado, CursoExtracurricular cursoExtracurricular, CursoExtracurricularEspecifico cursoExtracurricularEspecifico, IEnumerable<InstituicaoExtracurricular> fornecedores)
        {
            foreach (var aluno in alunos)
            {
                var curriculo = new Curriculo
                {
                    IdUsuario = aluno.IdUsuario
                };

                // As in TratarPortifolio, the curriculum for the student's user id keys the row
                // lookup below.
                curriculo = CurriculoService.Cadastrar(curriculo) as Curriculo;

                var spec = CreateSpec<PortifolioCursoExtracurricularPorCurriculoECursoExtracurricularEspecificoSpec>();
                spec.DefineParameters(entidade.Id, curriculo.Id);

                // Each provider takes the student's next stored row, in order. A provider with no
                // row left gets a new one.
                var portifolios = new Queue<PortifolioCursoExtracurricular>(PortifolioCursoExtracurricularService.List(spec, PaginacaoMaxima));

                foreach (var fornecedor in fornecedores)
                {
                    // Stored rows r1 and r2 with providers A, B and C give r1 on A, r2 on B and a
                    // new row for C. With three stored rows and one provider, r2 and r3 stay as
                    // they were.
                    var portifolio = portifolios.Count > 0 ? portifolios.Dequeue() : null;

                    if (portifolio == null)
                    {                        
                        // New rows take status and dates from the request, not from the student,
                        // and use DataConclusao when DataInicio is null; only Nota comes from the
                        // student.
                        var portifolioCursoExtracurricular = new PortifolioCursoExtracurricular
                        {
                            CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria),
                            IdCursoExtracurricular = cursoExtracurricular.Id,
                            CursoExtracurricular = cursoExtracurricular,
                            DataConclusao = entidade.DataConclusao,
                            IdInstituicaoExtracurricular = fornecedor.Id,
                            InstituicaoExtracurricular = fornecedor,
                            Status = entidade.Status,
                            IdCurriculo = curriculo.Id,
                            Curriculo = curriculo,
                            Origem = entidade.Origem,
                            Segmentacao = TratarSegmentacao(entidade.Segmentacao),
                            IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                            CursoExtracurricularEspecifico = cursoExtracurricularEspecifico,
                            DataCadastro = DateTime.Now,
                            IdCadastrante = usuarioLogado.Id,
                            Nota = aluno.Nota,
                            Nivel = entidade.Nivel,
                            Tipo = entidade.Tipo,
                            DataInicio = entidade.DataInicio ?? entidade.DataConclusao,
                            DataReteste = entidade.DataReteste
                        };

                        portifolioCursoExtracurricular = PortifolioCursoExtracurricularService.Add(portifolioCursoExtracurricular);
                    }
                    else
                    {
                        portifolio.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria);
                        portifolio.IdCursoExtracurricular = cursoExtracurricular.Id;
                        portifolio.CursoExtracurricular = cursoExtracurricular;
                        portifolio.DataConclusao = entidade.DataConclusao;
                        portifolio.IdInstituicaoExtracurricular = fornecedor.Id;
                        portifolio.InstituicaoExtracurricular = fornecedor;
                        portifolio.Status = entidade.Status;
                        portifolio.IdCurriculo = curriculo.Id;
                        portifolio.Curriculo = curriculo;
                        portifolio.Origem = entidade.Origem;
                        portifolio.Segmentacao = TratarSegmentacao(entidade.Segmentacao);
                        portifolio.IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id;
                        portifolio.CursoExtracurricularEspecifico = cursoExtracurricularEspecifico;
                        // An updated row keeps its original DataCadastro, while IdCadastrante
                        // moves to the editing user.
                        portifolio.DataCadastro = portifolio.DataCadastro;
                        portifolio.IdCadastrante = usuarioLogado.Id;
                        portifolio.Nota = aluno.Nota;
                        portifolio.Nivel = entidade.Nivel;
                        portifolio.Tipo = entidade.Tipo;
                        portifolio.DataInicio = entidade.DataInicio ?? entidade.DataConclusao;
                        portifolio.DataReteste = entidade.DataReteste;
                        // Unlike the rows changed in TratarPortifolioEdicao, each updated student
                        // row is passed to the service's Update.
                        portifolio = PortifolioCursoExtracurricularService.Update(portifolio);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one category link per entry with no duplicate check, so the same id sent twice
        /// gives two links; Editar removes the old links first.
        /// </summary>
        private void TratarCategorias(IEnumerable<NomeId> entidadeCategorias, CursoExtracurricular cursoExtracurricular, CursoExtracurricularEspecifico cursoExtracurricularEspecifico)
        {
            foreach (var categoria in entidadeCategorias)
            {
                // Each id is looked up through CategoriaUnicaService.Find, and the link stores the
                // Id of the entity that comes back.
                var categoriaUnica = CategoriaUnicaService.Find(new CategoriaUnica { Id = categoria.Id });

                var categoriaCurso = new CursoExtracurricularCursoCategoria
                {
                    IdCategoriaUnica = categoriaUnica.Id,
                    IdCursoExtracurricular = cursoExtracurricular.Id,
                    CursoExtracurricular = cursoExtracurricular,
                    IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                    CursoExtracurricularEspecifico = cursoExtracurricularEspecifico
                };

                CursoExtracurricularCursoCategoriaService.Add(categoriaCurso);
            }
        }

        /// <summary>
        /// Links each named instructor to the course and offering, looking for a matching record by
        /// the typed name.
        /// </summary>
        private void TratarInstrutores(IEnumerable<NomeId> entidadeInstrutores, CursoExtracurricular cursoExtracurricular, CursoExtracurricularEspecifico cursoExtracurricularEspecifico)
        {
            foreach (var instrutor in entidadeInstrutores)
            {
                Instrutor instrutorUnico = null;
                Usuario infoInstrutorUnico = null;

                var specInst = CreateSpec<InstrutorPorTermoSpec>();
                specInst.DefineParameters(instrutor.Nome, false);

                // A registered instructor with this name is tried first.
                instrutorUnico = specInst.FirstOrDefault() as Instrutor;

                // The user lookup runs only when no instructor matched, so at most one of
                // Instrutor and Usuario is set.
                if (instrutorUnico == null)
                {
                    var specUser = CreateSpec<UsuarioPorNomeSpec>();
                    specUser.DefineParameters(instrutor.Nome);

                    infoInstrutorUnico = specUser.FirstOrDefault() as Usuario;
                }

                // IdUsuario takes the user's IdPessoa, and NomeInstrutor always keeps the typed
                // name, so a link that matched neither still shows it.
                var instrutorCurso = new CursoExtracurricularInstrutor
                {
                    CursoExtracurricular = cursoExtracurricular,
                    IdCursoExtracurricular = cursoExtracurricular.Id,
                    Instrutor = instrutorUnico,
                    IdInstrutor = instrutorUnico?.Id,
                    Usuario = infoInstrutorUnico,
                    IdUsuario = infoInstrutorUnico?.IdPessoa,
                    NomeInstrutor = instrutor.Nome,
                    IdCursoExtracurricularEspecifico = cursoExtracurricularEspecifico.Id,
                    CursoExtracurricularEspecifico = cursoExtracurricularEspecifico
                };

                CursoExtracurricularInstrutorService.Add(instrutorCurso);
            }
        }

        /// <summary>
        /// Turns provider names into InstituicaoExtracurricular entities through
        /// InstituicaoExtracurricularService.Consultar and keeps the request order, which
        /// TratarAlunos and TratarAlteracoesCurso rely on. A null input gives an empty list.
        /// </summary>
        private IEnumerable<InstituicaoExtracurricular> TratarFornecedor(IEnumerable<NomeId> entidadeFornecedores)
        {
            var fornecedoresEntidade = new List<InstituicaoExtracurricular>();
            if (entidadeFornecedores != null)
            {
                foreach (var fornecedor in entidadeFornecedores)
                {
                    InstituicaoExtracurricular InstituicaoExtracurricularEntidade = new InstituicaoExtracurricular
                    {
                        Nome = fornecedor.Nome,
                        Status = EnumTipoStatus.Ativo.ToString()
                    };

                    // Whatever Consultar returns is cast with as and added, so a result of another
                    // type adds a null entry.
                    InstituicaoExtracurricularEntidade = InstituicaoExtracurricularService.Consultar(InstituicaoExtracurricularEntidade) as InstituicaoExtracurricular;
                    fornecedoresEntidade.Add(InstituicaoExtracurricularEntidade);
                }
            }

            return fornecedoresEntidade;
        }

        /// <summary>
        /// Turns segmentation text into an enum name for storage; null, empty or blank text gives
        /// an empty string.
        /// </summary>
        private string TratarSegmentacao(string segmentacao)
        {
            if (!string.IsNullOrWhiteSpace(segmentacao))
            {
                // Enumarador de segmentacao
                EnumTipoDeSegmentacao segmentacaoEnum = EnumTipoDeSegmentacao.Nenhum;
                // This TryParse overload is case-sensitive and also accepts digits. "99" parses to
                // value 99 and comes back as "99" when no member has that value, while a name in
                // the wrong case fails the parse.
                Enum.TryParse(segmentacao, out segmentacaoEnum);

                // Nenhum from any text but "Nenhum" itself means the text did not parse as a name,
                // and the text is then read as a number. Text that is neither a name nor a number
                // makes Convert.ToInt32 throw FormatException.
                if (segmentacaoEnum == EnumTipoDeSegmentacao.Nenhum && segmentacao != EnumTipoDeSegmentacao.Nenhum.ToString())
                {
                    var segmentacaoValor = Convert.ToInt32(segmentacao);
                    return ((EnumTipoDeSegmentacao)segmentacaoValor).ToString();
                }
                else
                    return segmentacaoEnum.ToString();
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Finds the parent course through the offering when entidade.Id is positive, otherwise by
        /// name. Id 12 returns offering 12's course whatever Nome holds, and Id 0 with a Nome
        /// returns the course of that name, if one exists.
        /// </summary>
        private CursoExtracurricular BuscarCursoExtraCurricular(VMCursoExtracurricularCompleto entidade)
        {
            if (entidade.Id > 0)
            {
                var specEdit = CreateSpec<CursoExtracurricularPorCursoExtracurricularEspecificoSpec>();
                specEdit.DefineParameters(entidade.Id);

                return specEdit.FirstOrDefault() as CursoExtracurricular;
            }

            var spec = CreateSpec<CursoExtracurricularPorNomeSpec>();

            spec.DefineParameters(entidade.Nome);
            return spec.FirstOrDefault() as CursoExtracurricular;
        }

        /// <summary>
        /// Writes the edited course data straight to the database through Dapper, on a new
        /// connection built from the SQLServerConn connection string, instead of through the
        /// service's Add and Update calls.
        /// </summary>
        private void TratarAlteracoesCurso(VMCursoExtracurricularCompleto entidade)
        {
            var strConn = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(strConn))
            {
                conn.Open();
                DynamicParameters dp = new DynamicParameters();

                //Validar o Segmentacao
                string segmentacao = TratarSegmentacao(entidade.Segmentacao);
                // Providers are resolved again here, so Consultar runs once more for each provider
                // name.
                var fornecedores = TratarFornecedor(entidade.Fornecedores);

                dp.Add("@IdCursoExtraCurricularEspecifico", entidade.Id);
                // The workload is converted with ObterHorarioDecimal, the same conversion used
                // when rows are written through the services.
                dp.Add("@CargaHoraria", UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria));
                dp.Add("@DataConclusao", entidade.DataConclusao);
                dp.Add("@Segmentacao", segmentacao);
                dp.Add("@Origem", entidade.Origem);
                dp.Add("@Nivel", entidade.Nivel);
                // Only the first provider is written to the template rows, even when several are
                // sent. An empty provider list gives a null id.
                dp.Add("@IdFornecedor", fornecedores.FirstOrDefault()?.Id);
                dp.Add("@Tipo", entidade.Tipo);

                // Only this offering's rows with no curriculum change; student rows and the
                // Status, DataInicio and DataReteste columns are left alone.
                string sql =
                @"UPDATE PortifolioCursoExtracurricular 
                                    SET 
                                    CargaHoraria = @CargaHoraria,
                                    DataConclusao = @DataConclusao,
                                    Origem = @Origem,
                                    Segmentacao = @Segmentacao,
                                    Nivel = @Nivel,
                                    IdInstituicaoExtracurricular = @IdFornecedor,
                                    Tipo = @Tipo

                                    WHERE IdCursoExtraCurricularEspecifico = @IdCursoExtraCurricularEspecifico AND idCurriculo IS NULL";

                // Execute runs the UPDATE at once with the parameters above, and the using block
                // closes the connection afterwards.
                conn.Execute(sql, dp);
            }
        }

        #endregion

    }
}
