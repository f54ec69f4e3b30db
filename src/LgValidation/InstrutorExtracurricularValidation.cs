/*
 * Validation for CursoExtracurricularInstrutor. It gives a typed InstrutorExtracurricularService
 * view of the inherited Service and records ids whose entity is missing.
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
    public class InstrutorExtracurricularValidation : LgValidation<CursoExtracurricularInstrutor>
    {
        protected virtual IdiomaService IdiomaService { get; }

        /// <summary>
        /// Evaluates to null when the base Service is not an InstrutorExtracurricularService,
        /// because of the `as` cast.
        /// </summary>
        protected InstrutorExtracurricularService Service => base.Service as InstrutorExtracurricularService;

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
