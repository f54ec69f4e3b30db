/*
 * Supplies two standalone checks for Empresa validation, a not-found test and a positive-id test.
 * Each one records one inconsistency and then calls RunTheContextValidation.
 */
using LgEntidades;
using LgException;
using LgModel;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Exceptions.ValidationException;

namespace LgValidation
{
    public class EmpresaValidation : LgValidation<Empresa>
    {
        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));

                RunTheContextValidation();
            }
        }

        /// <summary>
        /// Rejects 0 and every negative id; 1 and up pass untouched.
        /// </summary>
        public void ValideIdMaiorQueZero(int id)
        {
            if (id <= 0)
            {
                AddInconsistency(new RecursoMenorOuIgualAZero());
                RunTheContextValidation();
            }
        }
    }
}
