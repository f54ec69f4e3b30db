/*
 * Manages departments: reads their hierarchy data, and creates, edits and removes them together
 * with their translation rows. Each write runs validation, then the entity and its
 * DepartamentoTraducao rows, then SaveChanges, then stored procedures keyed by the department Id.
 * Last comes an audit record, which is skipped when testeMockado is set. SaveChanges is called
 * between steps, so each later step runs after the earlier rows are saved.
 */
using System.Linq;
using System.Collections.Generic;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using System;
using LgEspecificacoes;

namespace LgService
{
    public class DepartamentoService : LgFullService<LgModel.Departamento>
    {
        /// <summary>
        /// Null unless the base validator is a DepartamentoExtracurricularValidation, because of
        /// the as cast.
        /// </summary>
        public LgValidation.DepartamentoExtracurricularValidation Validation => base.Validation as LgValidation.DepartamentoExtracurricularValidation;

        /// <summary>
        /// Returns an empty list for an unknown Id. Otherwise it returns the departments
        /// DepartamentoPorHierarquiaSpec matches for the selected department's Hierarquia value,
        /// read in one PaginacaoMaxima page.
        /// </summary>
        public List<LgModel.Departamento> ObterDepartamentosInferiores(int idDepartamento)
        {
            var retorno = new List<LgModel.Departamento>();

            var retDepartamentoPorId = this.CreateSpec<SpecFindById<LgModel.Departamento>>();

            retDepartamentoPorId.DefineParameters(idDepartamento);

            var departamentoSelecionado = this.FirstOrDefault(retDepartamentoPorId);

            if (departamentoSelecionado != null)
            {
                var retDepartamentoPorHerarquia = this.CreateSpec<DepartamentoPorHierarquiaSpec>().DefineParameters(departamentoSelecionado.Hierarquia);

                var departamentoPorHerarquiaLista = this.List(retDepartamentoPorHerarquia, PaginacaoMaxima);

                retorno.AddRange(departamentoPorHerarquiaLista);
            }


            return retorno;
        }

        /// <summary>
        /// Resolves all requested Ids in one projected query, limited to one PaginacaoMaxima page,
        /// and copies the result into a new list.
        /// </summary>
        public List<LgVModel.IdHierarquia> ObterDepartamentoHierarquia(List<int> idsDepartamento)
        {
            var retorno = new List<LgVModel.IdHierarquia>();

            var retDepartamentoPorHerarquia = this.CreateSpec<DepartamentoIdHierarquiaPorIdSpec>().DefineParameters(idsDepartamento);

            var departamentoPorHerarquiaLista = this.ListSelect<LgVModel.IdHierarquia>(retDepartamentoPorHerarquia, PaginacaoMaxima);

            retorno.AddRange(departamentoPorHerarquiaLista);


            return retorno;
        }

        /// <summary>
        /// Rejects non-positive Ids, then reads a DepartamentoComEmpresa projection for the Id and
        /// optional language. A null idIdioma is passed to the spec as it is.
        /// </summary>
        public LgVModel.NomeIdEmpresaComPai ConsultarDepartamento(int id, int? idIdioma = null)
        {
            Validation.ValideIdMaiorQueZero(id);

            var retornoDepartamentoEmpresaCompletoPorId = this.CreateSpec<DepartamentoPorNomeIdEmpresaComPai>();
            retornoDepartamentoEmpresaCompletoPorId.DefinaPatametros(id, idIdioma);
            var departamentoEmpresa = this.FirstOrDefaultSelect<LgVModel.DepartamentoComEmpresa>(retornoDepartamentoEmpresaCompletoPorId);

            Validation.ValideEntidadeNaoEncontrada(departamentoEmpresa, id);

            return departamentoEmpresa;
        }


        /// <summary>
        /// Creates a department under an existing company. The company is checked and the
        /// department saved. The name is stored as a translation in the current language, then the
        /// hierarchy and translation procedures run and the insert is audited.
        /// </summary>
        public object Cadastro(LgVModel.NomeIdEmpresaComPai entidade, int idUsuarioLogado, bool testeMockado = false)
        {
            try
            {
                var empresaSpec = this.CreateSpec<SpecFindById<LgModel.Empresa>>();

                empresaSpec.DefineParameters(entidade.EmpresaId);

                var empresa = empresaSpec.FirstOrDefault() as LgModel.Empresa;
                Validation.ValideEntidadeNaoEncontrada(empresa, entidade.EmpresaId);

                var departamento = new LgModel.Departamento()
                {
                    IdEmpresa = entidade.EmpresaId,
                    IdentificadorCliente = entidade.Identificador,
                    IdPai = entidade.IdPai
                };
                departamento = this.Add(departamento);
                // This save runs before departamento.Id is read for the translation row and for
                // the procedure call below.
                base.SaveChanges();

                var idioma = ObtenhaIdiomaCorrente();

                var departamentoTraducao = new LgModel.DepartamentoTraducao()
                {
                    IdDepartamento = departamento.Id,
                    Nome = entidade.Nome,
                    IdIdioma = idioma.Id
                };

                DepartamentoTraducaoService.Add(departamentoTraducao);

                string querySP = "EXEC PROC_AtualizaHierarquiaDepartamento";
                // The hierarchy procedure takes no arguments. It runs after the translation Add
                // and before the next SaveChanges.
                var returnTriggerHierarquia = base.Repository.ExecuteProcedure(querySP);

                base.SaveChanges();

                querySP = "EXEC PROC_T_DepartamentoTraducao {0}";
                // The Id is an int formatted into the SQL text: Id 42 gives "EXEC
                // PROC_T_DepartamentoTraducao 42".
                querySP = string.Format(querySP, departamento.Id);
                var retorno = base.Repository.ExecuteProcedure(querySP);

                // Setting testeMockado skips only the audit record; every database write above
                // still happens.
                if (!testeMockado)
                {
                    //Trilha de Auditoria
                    LgStatic.Auditoria.RegistrarAuditoria(
                        ModuloSistema.MeuDesenvolvimento,
                        TipoConteudoAuditado.Departamento,
                        departamento.Id,
                        AcoesAuditoria.OinserirRegistro,
                        idUsuarioLogado, "");
                }

                return departamento;

            }
            catch (ContextLgValidationException cleex)
            {
                throw cleex;
            }
            catch (Exception ex)
            {
                // Non-validation failures are rethrown as a plain Exception that carries only the
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Removes the department returned by Validation.Remocao. Rows keyed by the department Id
        /// are removed first, each set saved before the next, and the department row goes last.
        /// </summary>
        internal object Remocao(int id, int idUsuarioLogado, bool testeMockado)
        {
            try
            {
                LgModel.Departamento Departamento = Validation.Remocao(id);

                var t_DepartamentoTraducaoPorIdDepartamentoSpec = this.CreateSpec<DepartamentoT_TraducaoPorIdDepartamentoSpec>();
                // Without a language, the rows of every language are removed.
                t_DepartamentoTraducaoPorIdDepartamentoSpec.DefineParameters(Departamento.Id);
                T_DepartamentoTraducaoService.RemoveRange(t_DepartamentoTraducaoPorIdDepartamentoSpec);
                base.SaveChanges();

                var departamentoTraducaoPorIdDepartamentoSpec = this.CreateSpec<DepartamentoTraducaoPorIdDepartamentoSpec>();
                departamentoTraducaoPorIdDepartamentoSpec.DefineParameters(Departamento.Id);
                DepartamentoTraducaoService.RemoveRange(departamentoTraducaoPorIdDepartamentoSpec);
                base.SaveChanges();

                base.Remove(Departamento);
                base.SaveChanges();

                if (!testeMockado)
                {
                    //Trilha de Auditoria
                    LgStatic.Auditoria.RegistrarAuditoria(
                        ModuloSistema.MeuDesenvolvimento,
                        TipoConteudoAuditado.Departamento,
                        Departamento.Id,
                        AcoesAuditoria.Exclusao,
                        idUsuarioLogado, "");
                }

                return true;
            }
            catch (ContextLgValidationException contextLgValidationException)
            {
                throw contextLgValidationException;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates the identifier, company and parent, then the name translation, then reruns the
        /// translation procedure. Unlike Cadastro, the hierarchy procedure is not run here.
        /// </summary>
        public object Editar(LgVModel.NomeIdEmpresaComPai departamentoModel, int idUsuarioLogado, bool testeMockado = false)
        {
            try
            {
                // Both Ids are checked and both rows looked up before any field of the department
                // is changed.
                Validation.ValideIdMaiorQueZero(departamentoModel.Id);
                Validation.ValideIdMaiorQueZero(departamentoModel.EmpresaId);

                var DepartamentoSpec = this.CreateSpec<SpecFindById<LgModel.Departamento>>();
                DepartamentoSpec.DefineParameters(departamentoModel.Id);
                var departamento = this.FirstOrDefault(DepartamentoSpec);
                Validation.ValideEntidadeNaoEncontrada(departamento, departamentoModel.Id);

                var empresaSpec = this.CreateSpec<SpecFindById<LgModel.Empresa>>();
                empresaSpec.DefineParameters(departamentoModel.EmpresaId);
                var empresa = empresaSpec.FirstOrDefault() as LgModel.Empresa;
                Validation.ValideEntidadeNaoEncontrada(empresa, departamentoModel.EmpresaId);

                departamento.IdentificadorCliente = departamentoModel.Identificador;
                departamento.IdEmpresa = departamentoModel.EmpresaId;
                departamento.IdPai = departamentoModel.IdPai;

                var departamentoEditado = this.Update(departamento);

                var departamentoTraducaoPorIdDepartamentoSpec = this.CreateSpec<DepartamentoTraducaoPorIdDepartamentoSpec>();
                // Only the row with IdIdioma 1 is read or written, whatever the current language,
                // whereas Cadastro uses ObtenhaIdiomaCorrente.
                departamentoTraducaoPorIdDepartamentoSpec.DefineParameters(departamentoModel.Id, 1);
                // A department with no translation row in language 1 gets one.
                var departamentoTraducao = departamentoTraducaoPorIdDepartamentoSpec.FirstOrDefault() as LgModel.DepartamentoTraducao;
                if (departamentoTraducao == null)
                {
                    DepartamentoTraducaoService.Add(new LgModel.DepartamentoTraducao { IdDepartamento = departamento.Id, Nome = departamentoModel.Nome, IdIdioma = 1 });
                }
                else
                {
                    departamentoTraducao.Nome = departamentoModel.Nome;
                    var retorno = DepartamentoTraducaoService.Update(departamentoTraducao);
                }
                base.SaveChanges();

                string querySP = "EXEC PROC_T_DepartamentoTraducao {0}";
                querySP = string.Format(querySP, departamento.Id);
                // This is the same procedure as in Cadastro, formatted with the department Id.
                var retornoTriggerTraducao = base.Repository.ExecuteProcedure(querySP);

                if (!testeMockado)
                {
                    //Trilha de Auditoria
                    LgStatic.Auditoria.RegistrarAuditoria(
                        ModuloSistema.MeuDesenvolvimento,
                        TipoConteudoAuditado.Departamento,
                        departamento.Id,
                        AcoesAuditoria.Edicao,
                        idUsuarioLogado, "");
                }

                return true;

            }
            catch (ContextLgValidationException cleex)
            {
                throw cleex;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
