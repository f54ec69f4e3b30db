/*
 * Validation for PortifolioCursoExtracurricular. It exposes the inherited Service as a
 * PortifolioCursoExtracurricularService and records not-found ids as inconsistencies.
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
    public class PortifolioCursoExtracurricularValidation : LgValidation<PortifolioCursoExtracurricular>
    {
        protected virtual IdiomaService IdiomaService { get; }

        /// <summary>
        /// The `as` cast yields null whenever the base Service is of a different type.
        /// </summary>
        protected PortifolioCursoExtracurricularService Service => base.Service as PortifolioCursoExtracurricularService;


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
