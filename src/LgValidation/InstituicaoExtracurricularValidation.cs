/*
 * Validates updates and removals of InstituicaoExtracurricular. Both entry points delegate to
 * EntidadeEmUso, which queries by the entity's id through the service passed in. If the result
 * list is non-empty, it records a globalized inconsistency that names the entity and the listed
 * courses. A not-found helper and a typed Service property sit alongside.
 */
using LgEntidades;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using LgInfraServico;
using LgModel;
using LgService;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;

namespace LgValidation
{
    public class InstituicaoExtracurricularValidation : LgValidation<InstituicaoExtracurricular>
    {
        protected virtual IdiomaService IdiomaService { get; }

        protected InstituicaoExtracurricularService Service => base.Service as InstituicaoExtracurricularService;

        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));

                RunTheContextValidation();
            }
        }

        /// <summary>
        /// Accepts an entity and a language but runs no checks.
        /// </summary>
        public void Add(InstituicaoExtracurricular entity, Idioma idioma)
        {
        }

        public void Update(InstituicaoExtracurricular entity, LgFullService<InstituicaoExtracurricular> instituicaoExtracurricularService)
        {
            EntidadeEmUso(entity, instituicaoExtracurricularService);
        }

        public void Remove(InstituicaoExtracurricular entity, LgFullService<InstituicaoExtracurricular> instituicaoExtracurricularService)
        {
            EntidadeEmUso(entity, instituicaoExtracurricularService);
        }

        private void EntidadeEmUso(InstituicaoExtracurricular entity, LgFullService<InstituicaoExtracurricular> instituicaoExtracurricularService)
        {
            // The spec is built over the service argument rather than the class's Service
            // property, so the caller decides which service runs the query.
            var specInstituicaoExtracurricularCompletaComCursoExtracurricular = SpecFactory.Create<SpecFindById<InstituicaoExtracurricular>>(instituicaoExtracurricularService);
            specInstituicaoExtracurricularCompletaComCursoExtracurricular.DefineParameters(entity.Id);
            // The `as` cast gives null unless the listed result is a List<VMCursoExtracurricular>.
            // A null result, like an empty one, means the entity is not in use.
            var candidaturas = specInstituicaoExtracurricularCompletaComCursoExtracurricular.List(new LgPaginacao(0, true, 20)) as List<VMCursoExtracurricular>;

            // For entity 3 named "X" with courses 8 "A" and 9 "B", the parameters become "3 - X"
            // and "8 - A, 9 - B". This check only records the inconsistency and does not call
            // RunTheContextValidation.
            if (candidaturas != null && candidaturas.Any())
            {
                var parameters = new[]
                {
                    $"{entity.Id} - {entity.Nome}",
                    string.Join(", ", candidaturas.Select(cursoExtracurricular => $"{cursoExtracurricular.Id} - {cursoExtracurricular.Nome}").ToArray())
                };

                AddInconsistency(
                    new LgGlobalizeValidationException(
                        "OPublicoAlvoXComRegrasEstSendoUsadoNasRegrasDoSSeguinteSPublicoSAlvoYComRegras", false, parameters)
                );
            }
        }
    }
}
