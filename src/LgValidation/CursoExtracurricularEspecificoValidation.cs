/*
 * Validation for CursoExtracurricularEspecifico with a typed view of the inherited Service and a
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
    public class CursoExtracurricularEspecificoValidation : LgValidation<CursoExtracurricularEspecifico>
    {
        protected CursoExtracurricularEspecificoService Service => base.Service as CursoExtracurricularEspecificoService;


        /// <summary>
        /// A null entity counts as not found; for id 14 the inconsistency carries "14".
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
