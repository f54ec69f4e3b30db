/*
 * Manages extracurricular institutions: lookup by id or by name, validated creation and editing,
 * soft deactivation, hard removal and a find-or-create entry point. Find is the shared lookup for
 * the removal and query paths, and Consultar falls back to Cadastrar when no match exists. Each
 * operation rethrows ContextLgValidationException as it is and wraps any other exception in a
 * plain Exception that holds only the message.
 */
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using LgEnumeradores;
using LgEspecificacoes;
using LgModel;
using System;
using System.Collections.Generic;

namespace LgService
{
    public class InstituicaoExtracurricularService : LgFullService<InstituicaoExtracurricular>
    {

        public new LgValidation.InstituicaoExtracurricularValidation Validation => base.Validation as LgValidation.InstituicaoExtracurricularValidation;

        public override InstituicaoExtracurricular Find(InstituicaoExtracurricular entity, bool checkId = true)
        {
            InstituicaoExtracurricular instituicaoExtracurricular = null;
            // An Id of zero or below switches to a name search, so new entities take the name
            // branch. checkId is not read by this override.
            if (!(entity.Id > 0))
            {
                var spec = CreateSpec<InstituicaoExtracurricularPorTermoSpec>();
                spec.DefineParameters(entity.Nome, false);
                instituicaoExtracurricular = spec.FirstOrDefault() as InstituicaoExtracurricular;
            }
            else
            {
                var spec = CreateSpec<SpecFindById<InstituicaoExtracurricular>>();
                spec.DefineParameters(entity.Id);
                instituicaoExtracurricular = spec.FirstOrDefault() as InstituicaoExtracurricular;
                // Only the id branch calls the not-found validation; a failed name search simply
                // returns null.
                Validation.ValideEntidadeNaoEncontrada(instituicaoExtracurricular, entity.Id);
            }

            return instituicaoExtracurricular;
        }

        public InstituicaoExtracurricular Remover(int id)
        {
            try
            {
                InstituicaoExtracurricular instituicaoExtracurricular = this.Find(new InstituicaoExtracurricular { Id = id });
                // Soft removal keeps the row and only sets Status to the text of
                // EnumTipoStatus.Inativo.
                instituicaoExtracurricular.Status = EnumTipoStatus.Inativo.ToString();
                instituicaoExtracurricular = this.Update(instituicaoExtracurricular);
                return instituicaoExtracurricular;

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


        public InstituicaoExtracurricular Deletar(int id)
        {
            try
            {
                InstituicaoExtracurricular instituicaoExtracurricular = this.Find(new InstituicaoExtracurricular { Id = id });
                // Unlike Remover, this removes the row found by id through base.Remove.
                instituicaoExtracurricular = base.Remove(instituicaoExtracurricular);
                return instituicaoExtracurricular;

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

        internal object Editar(InstituicaoExtracurricular entidade)
        {
            try
            {
                // This calls the base lookup, not the override above.
                InstituicaoExtracurricular entidadeSalva = base.Find(entidade);
                Validation.ValideEntidadeNaoEncontrada(entidadeSalva, entidade.Id);
                // entidadeSalva only proves the row exists; the incoming data is validated and
                // saved over it.
                Validation.Update(entidade, this);
                InstituicaoExtracurricular entidadeAlvo = Update(entidade);
                return entidadeAlvo;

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

        internal object Cadastrar(InstituicaoExtracurricular entidade)
        {
            try
            {
                // The entity is validated against the current language before it is added.
                Validation.Add(entidade, ObtenhaIdiomaCorrente());
                InstituicaoExtracurricular entidadeAlvo = Add(entidade);
                return entidadeAlvo;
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

        internal object Consultar(InstituicaoExtracurricular entidade)
        {
            try
            {
                // Find-or-create: with Id 0 the name is searched, and if no institution has that
                // name, the same entity is registered through Cadastrar, so its validation
                // applies.
                InstituicaoExtracurricular instituicaoExtracurricular = this.Find(entidade, false);
                if (instituicaoExtracurricular != null)
                {
                    return instituicaoExtracurricular;
                }
                // A hit returns the stored institution and a miss returns whatever Add produced,
                // so on success the caller gets an institution either way.
                object retorno = this.Cadastrar(entidade);
                return retorno;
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
    }
}
