/*
 * Reads, creates, edits and deletes company units (Unidade). A unit's name is kept in
 * UnidadeTraducao rows keyed by unit and language. After each insert or edit, the unit, company
 * and optional city are checked, changes are saved, and the procedure
 * PROC_T_EmpresaUnidadeTraducao is run with the unit id. Deletar removes the unit's rows from both
 * T_UnidadeTraducao and UnidadeTraducao before the unit itself. Cadastro handles both cases: it
 * inserts a new unit, or hands a positive Id to Editar. Unless testeMockado is set, each write
 * also records an audit entry, and the user id defaults to 2.
 */
using System.Collections.Generic;
using System;
using LgValidation;
using LgModel;
using LgEntidades;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Specifications;
using System.Linq;
using OfficeOpenXml;
using LgUtil;
using LgStatic;
using LgEspecificacoes;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using static LgEnumeradores.Enumeradores;
using Selsalio.Arquitetura.Model;
using ClosedXML.Excel;
using Selsalio.Arquitetura.Extensions;
using Newtonsoft.Json;
using LgVModel;

namespace LgService
{
    public class UnidadeExtracurricularService : LgFullService<Unidade>
    {
        public new UnidadeExtracurricularValidation Validation { get { return base.Validation as UnidadeExtracurricularValidation; } }

        /// <summary>
        /// Returns the unit projected to VMUnidade through the spec, with the optional language id
        /// passed along as given. A missing unit ends in the not-found validation instead of a null
        /// result.
        /// </summary>
        public VMUnidade Consultar(int id, int? idIdioma = null)
        {
            // A zero or negative id is rejected here, before any query runs.
            Validation.ValideIdMaiorQueZero(id);
            var spec = CreateSpec<UnidadeNomeEmpresaIdPorIdSpec>();
            spec.DefinaParametros(id, idIdioma);
            var unidadeModel = FirstOrDefaultSelect(spec);
            Validation.ValideEntidadeNaoEncontrada(unidadeModel, id);
            return unidadeModel;
        }

        /// <summary>
        /// Returns true on success, while the insert path of Cadastro returns the new entity. Both
        /// ids must be positive, and the unit and the company must exist.
        /// </summary>
        public object Editar(VMUnidade unidadeModel, bool testeMockado, int idUsuarioLogado = 2)
        {
            try
            {
                Validation.ValideIdMaiorQueZero(unidadeModel.Id);
                Validation.ValideIdMaiorQueZero(unidadeModel.EmpresaId);
                var specUnidade = CreateSpec<SpecFindById<Unidade>>();
                specUnidade.DefineParameters(unidadeModel.Id);
                var unidade = FirstOrDefault(specUnidade);
                Validation.ValideEntidadeNaoEncontrada(unidade, unidadeModel.Id);
                var specEmpresa = CreateSpec<SpecFindById<Empresa>>();
                specEmpresa.DefineParameters(unidadeModel.EmpresaId);
                Empresa empresa = specEmpresa.FirstOrDefault() as Empresa;
                Validation.ValideEntidadeNaoEncontrada(empresa, unidadeModel.EmpresaId);
                // IdCidade is nullable, and a lifted comparison with null is false. A null city
                // therefore skips this check and is stored as null below.
                if (unidadeModel.IdCidade > 0)
                {
                    var specCidade = CreateSpec<SpecFindById<Cidade>>();
                    specCidade.DefineParameters(unidadeModel.IdCidade.Value);
                    Cidade cidade = specCidade.FirstOrDefault() as Cidade;
                    Validation.ValideEntidadeNaoEncontrada(cidade, unidadeModel.IdCidade.Value);
                }

                // The view model's Identificador is stored in the entity's IdentificadorCliente.
                unidade.IdentificadorCliente = unidadeModel.Identificador;
                unidade.IdEmpresa = unidadeModel.EmpresaId;
                unidade.IdCidade = unidadeModel.IdCidade;
                var unidadeAtualizada = Update(unidade);

                // Only the translation in the current language is read and changed. Rows in other
                // languages stay as they are.
                var specTraducao = CreateSpec<UnidadeTraducaoPorIdUnidadeSpec>();
                specTraducao.DefineParameters(unidadeModel.Id, ObtenhaIdiomaCorrente().Id);
                UnidadeTraducao unidadeTraducao = specTraducao.FirstOrDefault() as UnidadeTraducao;

                // A translation row is created when the unit has none in the current language.
                if (unidadeTraducao == null)
                {
                    unidadeTraducao = new UnidadeTraducao()
                    {
                        IdEmpresaUnidade = unidade.Id,
                        Nome = unidadeModel.Nome,
                        IdIdioma = ObtenhaIdiomaCorrente().Id
                    };
                    UnidadeTraducaoService.Add(unidadeTraducao);
                }
                else
                {
                    unidadeTraducao.Nome = unidadeModel.Nome;
                    var traducaoEditada = UnidadeTraducaoService.Update(unidadeTraducao);
                }

                // This one save commits the unit and its translation together, before the
                // procedure runs on them.
                base.SaveChanges();
                var proc = "EXEC PROC_T_EmpresaUnidadeTraducao {0}";
                // The integer id is formatted into the statement, so unit 15 gives "EXEC
                // PROC_T_EmpresaUnidadeTraducao 15".
                proc = String.Format(proc, unidade.Id);
                var retornoOrcamento = base.Repository.ExecuteProcedure(proc);

                // Audit recording is skipped when testeMockado is true.
                if (!testeMockado)
                {
                    Auditoria.RegistrarAuditoria(ModuloSistema.PESSOA_CONTA, TipoConteudoAuditado.EMPRESA_UNIDADE, unidade.Id, AcoesAuditoria.ALTERAR, idUsuarioLogado);
                }

                return true;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A positive Id routes to Editar after an existence check. Editar then repeats that check
        /// along with its own validations.
        /// </summary>
        internal object Cadastro(VMUnidade unidade, bool testeMockado, int idUsuarioLogado = 2)
        {
            try
            {
                if (unidade.Id > 0)
                {
                    var specUnidade = CreateSpec<SpecFindById<Unidade>>();
                    specUnidade.DefineParameters(unidade.Id);
                    var unidadeExistente = FirstOrDefault(specUnidade);
                    Validation.ValideEntidadeNaoEncontrada(unidadeExistente, unidade.Id);

                    return Editar(unidade, testeMockado, idUsuarioLogado);
                }
                var specEmpresa = CreateSpec<SpecFindById<Empresa>>();
                specEmpresa.DefineParameters(unidade.EmpresaId);
                Empresa empresa = specEmpresa.FirstOrDefault() as Empresa;
                Validation.ValideEntidadeNaoEncontrada(empresa, unidade.EmpresaId);

                // The language is read once and used for the new translation row.
                var idioma = ObtenhaIdiomaCorrente();

                if (unidade.IdCidade > 0)
                {
                    var specCidade = CreateSpec<SpecFindById<Cidade>>();
                    specCidade.DefineParameters(unidade.IdCidade.Value);
                    Cidade cidade = specCidade.FirstOrDefault() as Cidade;
                    Validation.ValideEntidadeNaoEncontrada(cidade, unidade.IdCidade.Value);
                }

                var unidadeModel = new Unidade()
                {
                    IdEmpresa = unidade.EmpresaId,
                    IdentificadorCliente = unidade.Identificador,
                    IdCidade = unidade.IdCidade,                    
                };
                unidadeModel = base.Add(unidadeModel);
                // The unit is saved before the translation is built, because the translation reads
                // unidadeModel.Id as IdEmpresaUnidade.
                base.SaveChanges();

                var unidadeTraducao = new UnidadeTraducao()
                {
                    IdEmpresaUnidade = unidadeModel.Id,
                    Nome = unidade.Nome,
                    IdIdioma = idioma.Id
                };
                UnidadeTraducaoService.Add(unidadeTraducao);
                base.SaveChanges();
                var proc = "EXEC PROC_T_EmpresaUnidadeTraducao {0}";
                proc = String.Format(proc, unidadeModel.Id);
                var retornoOrcamento = base.Repository.ExecuteProcedure(proc);
                if (!testeMockado)
                {
                    Auditoria.RegistrarAuditoria(ModuloSistema.PESSOA_CONTA, TipoConteudoAuditado.EMPRESA_UNIDADE, unidadeModel.Id, AcoesAuditoria.INSERIR, idUsuarioLogado);
                }
                // The insert path returns the saved Unidade entity.
                return unidadeModel;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception is replaced by a plain Exception carrying only its message.
                // Callers do not see the original type or an inner exception.
                throw new Exception(ex.Message);
            }
        }

        internal object Deletar(int idUnidade, bool testeMockado, int idUsuarioLogado = 2)
        {
            try
            {
                // The unit to remove comes back from Validation.Deletar, and its Id is used later
                // for the audit entry.
                var unidade = Validation.Deletar(idUnidade);

                var specT_UnidadeTraducao = CreateSpec<UnidadeT_TraducaoPorIdUnidadeSpec>();
                specT_UnidadeTraducao.DefineParameters(idUnidade);
                // The denormalised rows, one per language, are removed before the unit they
                // depend on.
                T_UnidadeTraducaoService.RemoveRange(specT_UnidadeTraducao);

                // Every translation the spec returns is removed here.
                var specUnidadeTraducao = CreateSpec<UnidadeTraducaoPorIdUnidadeSpec>();
                specUnidadeTraducao.DefineParameters(idUnidade);
                UnidadeTraducaoService.RemoveRange(specUnidadeTraducao);
                // Saving here commits both translation removals before the unit itself is removed.
                base.SaveChanges();

                // The caller receives the value returned by base.Remove.
                var result = base.Remove(unidade);
                
                if (!testeMockado)
                {
                    Auditoria.RegistrarAuditoria(ModuloSistema.PESSOA_CONTA, TipoConteudoAuditado.EMPRESA_UNIDADE, unidade.Id, AcoesAuditoria.EXCLUIR, idUsuarioLogado);
                }
                return result;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
