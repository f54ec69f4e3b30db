/*
 * Validates TrilhaEscola entities, recording an EntityNotFoundLgValidationException with the id
 * when a looked-up entity is null.
 */
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Validation;
using LgException;
using LgInfraServico;
using LgModel;
using LgService;

namespace LgValidation
{
    public class TrilhaEscolaValidation : LgValidation<TrilhaEscola>
    {
        protected virtual IdiomaService IdiomaService { get; }
        /// <summary>
        /// Hides the base Service with an as-cast, so it is null whenever the base Service is not a
        /// TrilhaEscolaService.
        /// </summary>
        protected new TrilhaEscolaService Service => base.Service as TrilhaEscolaService;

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
