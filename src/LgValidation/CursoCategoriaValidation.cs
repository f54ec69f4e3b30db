/*
 * Validation for CursoCategoria that narrows the inherited Service to CursoCategoriaService and
 * adds a check recording an id whose entity was not found.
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
    public class CursoCategoriaValidation : LgValidation<CursoCategoria>
    {
        protected virtual IdiomaService IdiomaService { get; }

        /// <summary>
        /// Because of the `as` cast, this property evaluates to null when the base Service has
        /// another type.
        /// </summary>
        protected CursoCategoriaService Service => base.Service as CursoCategoriaService;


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
