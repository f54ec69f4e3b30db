/*
 * Validates removal of a PublicoAlvoTraducao. Remove runs ValidacoesCRUD, which asks
 * PublicoAlvoTraducaoNomePorIdSpec whether the entity's id exists and records a not-found
 * inconsistency when it does not.
 */
using LgEntidades;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using LgModel;
using LgService;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using LgEspecificacoes;

namespace LgValidation
{
    public class PublicoAlvoTraducaoValidation : LgValidation<PublicoAlvoTraducao>
    {
        protected PublicoAlvoTraducaoService Service => base.Service as PublicoAlvoTraducaoService;

        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));

                RunTheContextValidation();
            }
        }
        public void Remove(PublicoAlvoTraducao entity, LgFullService<PublicoAlvo> publicoAlvoService)
        {
            ValidacoesCRUD(entity);
        }

        private void ValidacoesCRUD(PublicoAlvoTraducao entity)
        {
            EntidadeDeReferenciaDeveSerValida(entity);
        }
        private void EntidadeDeReferenciaDeveSerValida(PublicoAlvoTraducao entidade)
        {
            bool invalida = false;
            // DefineParameters is chained on the newly created spec, and Exists alone decides
            // validity. For an id with no matching row, invalida becomes true.
            var specPublicoAlvoTraducaoNomePorId = SpecFactory.Create<PublicoAlvoTraducaoNomePorIdSpec>(Service).DefineParameters(entidade.Id);
            invalida = !specPublicoAlvoTraducaoNomePorId.Exists();
            if (invalida)
            {
                // On this path the inconsistency is only recorded; RunTheContextValidation is not
                // called, unlike in ValideEntidadeNaoEncontrada.
                AddInconsistency(new EntityNotFoundLgValidationException(entidade.Id.ToString()));       
            }
        }
    }
}
