/*
 * Validation for Curriculo entities: it exposes the inherited Service as a CurriculoService and
 * offers a not-found check that records the missing id as text.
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
    public class CurriculoValidation : LgValidation<Curriculo>
    {
        protected virtual IdiomaService IdiomaService { get; }

        /// <summary>
        /// The `as` cast makes this null whenever the base Service is not a CurriculoService.
        /// </summary>
        protected CurriculoService Service => base.Service as CurriculoService;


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
