/*
 * Validation for Instrutor: it narrows the inherited Service to InstrutorService and offers a
 * not-found check that records the id as text.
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
    public class InstrutorValidation : LgValidation<Instrutor>
    {
        protected virtual IdiomaService IdiomaService { get; }

        protected InstrutorService Service => base.Service as InstrutorService;

        /// <summary>
        /// Passing null with id 9 records an inconsistency carrying "9", then runs the context
        /// validation.
        /// </summary>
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
