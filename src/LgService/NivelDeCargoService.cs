/*
 * Handles NivelDeCargo records and their per-language name translations: query by id, create, edit
 * and remove. Company, client identifier and priority live on NivelDeCargo, while the name lives
 * on a NivelDeCargoTraducao row. Create and edit write both and then run
 * PROC_T_EmpresaCargoNivelTraducao with the level id. Each write records an audit entry for the
 * acting user unless testeMockado is true. The validation object both checks input and returns the
 * entities to change.
 */
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Validation;
using LgEnumeradores;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgValidation;
using LgVModel;
using System;

namespace LgService
{
    public class NivelDeCargoService : LgFullService<NivelDeCargo>
    {
        public new NivelDeCargoValidation Validation => base.Validation as NivelDeCargoValidation;
        public PrioridadeNomeIdEmpresa ConsultarNivelDeCargo(int id, int? idIdioma = null)
        {
            Validation.ValideIdMaiorQueZero(id);

            var spec = CreateSpec<NivelDeCargoPorId>();
            spec.DefineParameters(id, idIdioma);

            // The query projects straight into PrioridadeNomeIdEmpresa, the same shape that
            // Cadastro and Editar accept.
            var nivelDeCargo = FirstOrDefaultSelect<PrioridadeNomeIdEmpresa>(spec);

            Validation.ValideEntidadeNaoEncontrada(nivelDeCargo, id);
            

            return nivelDeCargo;
        }

        public object Cadastro(PrioridadeNomeIdEmpresa entidade, int idUsuarioLogado, bool testeMockado = false)
        {
            try
            {
                Validation.ValideCadastro(entidade);

                var modelo = new NivelDeCargo
                {
                    IdEmpresa = entidade.EmpresaId,
                    IdentificadorCliente = entidade.Identificador,
                    Prioridade = entidade.Prioridade
                };

                modelo = Add(modelo);
                
                // This save comes before the translation is built, because the translation's
                // IdEmpresaCargoNivel is read from modelo.Id.
                SaveChanges();

                // The name is stored only in the current language; no other language is written
                // here.
                var idioma = ObtenhaIdiomaCorrente();

                var modeloTraducao = new NivelDeCargoTraducao()
                {

                    IdEmpresaCargoNivel = modelo.Id,
                    Nome = entidade.Nome,
                    IdIdioma = idioma.Id
                };

                NivelDeCargoTraducaoService.Add(modeloTraducao);

                // Both rows are saved before the procedure is called with the level id.
                SaveChanges();

                string sqlProc = "EXEC PROC_T_EmpresaCargoNivelTraducao {0}";
                // The id is formatted into the SQL text, so for Id 42 the command becomes EXEC
                // PROC_T_EmpresaCargoNivelTraducao 42.
                sqlProc = string.Format(sqlProc, modelo.Id);
                var proc = Repository.ExecuteProcedure(sqlProc);

                // testeMockado skips only the audit call; the data writes above still happen.
                if (!testeMockado)
                {
                    LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.Desenvolvimento, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.NivelDeCargo, modelo.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Cadastro, idUsuarioLogado, "");
                }

                // Returns the saved NivelDeCargo, not the input model.
                return modelo;

            }
            catch (ContextLgValidationException e)
            {
                throw e;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }
        }


        internal object Remocao(int id, int idUsuarioLogado, bool testeMockado = false)
        {
            try
            {
                // Validation.Remocao returns the entity to delete for this id.
                var modeloVerificado = Validation.Remocao(id);

                var specificationDelete = CreateSpec<NivelDeCargoCargoT_TraducaoPorIdNivelDeCargoSpec>();
                specificationDelete.DefineParameters(id);

                // Translation rows go first: rows held by both translation services are removed by
                // level id before the level itself.
                T_NivelDeCargoTraducaoService.RemoveRange(specificationDelete);

                var specificationTraducao = CreateSpec<NivelDeCargoTraducaoPorIdNivelDeCargoSpec>();
                specificationTraducao.DefineParameters(id);

                NivelDeCargoTraducaoService.RemoveRange(specificationTraducao);

                Remove(modeloVerificado);

                if (!testeMockado)
                {
                    LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.Desenvolvimento, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.NivelDeCargo, modeloVerificado.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Exclusao, idUsuarioLogado, "");
                }
                // Success is signalled by a boxed true rather than the removed entity.
                return true;
            }
            catch (ContextLgValidationException e)
            {
                throw e;
            }


            catch (Exception e)
            {
                throw e;
            }
        }


        public object Editar(PrioridadeNomeIdEmpresa nivelDeCargoModel, int idUsuarioLogado, bool testeMockado = false)
        {
            try
            {

                // ValideEdicao returns the stored entity, and only the three fields below are
                // copied onto it, so Nome goes to the translation instead.
                NivelDeCargo entity = Validation.ValideEdicao(nivelDeCargoModel);
                entity.IdentificadorCliente = nivelDeCargoModel.Identificador;
                entity.IdEmpresa = nivelDeCargoModel.EmpresaId;
                entity.Prioridade = nivelDeCargoModel.Prioridade;
                NivelDeCargo nivelDeCargoSaved = this.Update(entity);

                // The translation is fetched by the model's level id, and only its Nome changes.
                NivelDeCargoTraducao nivelDeCargoTraducaoEntity = Validation.ValideTraducao(nivelDeCargoModel.Id);
                nivelDeCargoTraducaoEntity.Nome = nivelDeCargoModel.Nome;
                NivelDeCargoTraducao nivelDeCargoTraducaoSaved = NivelDeCargoTraducaoService.Update(nivelDeCargoTraducaoEntity);

                // A single SaveChanges persists both updates before the procedure runs with the
                // same id, as in Cadastro.
                SaveChanges();

                string sqlProc = "EXEC PROC_T_EmpresaCargoNivelTraducao {0}";
                sqlProc = string.Format(sqlProc, entity.Id);
                var proc = Repository.ExecuteProcedure(sqlProc);

                if (!testeMockado)
                {
                    LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.Desenvolvimento, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.NivelDeCargo, entity.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Edicao, idUsuarioLogado, "");
                }

                return true;
            }
            catch (ContextLgValidationException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


    }
}
