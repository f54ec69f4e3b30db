/*
 * Validation for CursoExtracurricular: it narrows the inherited Service to
 * CursoExtracurricularService and records not-found ids as inconsistencies.
 */
using LgEntidades;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using LgInfraServico;
using LgModel;
using LgService;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Model;

namespace LgValidation
{
    public class CursoExtracurricularValidation : LgValidation<CursoExtracurricular>
    {
        /// <summary>
        /// Get-only with no initializer here, so it stays null unless a subclass overrides it.
        /// </summary>
        protected virtual IdiomaService IdiomaService { get; }

        protected CursoExtracurricularService Service => base.Service as CursoExtracurricularService;


        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));

                RunTheContextValidation();
            }
        }
    }
}
