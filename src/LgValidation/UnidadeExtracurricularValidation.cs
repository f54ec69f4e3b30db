/*
 * Runs the pre-deletion checks for a Unidade: a positive id, no SolicitacaoVaga, OrcamentoPerfil
 * or Usuario still pointing at it, and that the unit exists. Each failed check records an
 * inconsistency and calls RunTheContextValidation, and Deletar returns the loaded entity rather
 * than removing anything.
 */
using System.Linq;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Extensions;
using LgEspecificacoes;
using LgException;
using Selsalio.Arquitetura.Specifications;
using LgModel;

namespace LgValidation
{
    public class UnidadeExtracurricularValidation : LgValidation<Unidade>
    {
        /// <summary>
        /// Hides the base Deletar with new, so these checks run only when called through this type.
        /// Example: idUnidade 0 records RecursoMenorOuIgualAZero at the first step; an id used by a
        /// user records UnidadeReferenciadaEmOutraTabelaException at the third reference check.
        /// </summary>
        public new Unidade Deletar(int idUnidade)
        {
            ValideIdMaiorQueZero(idUnidade);

            var specSolicitacaoVaga = SpecFactory.Create<SolicitacaoVagaPorIdUnidadeSpec>(Service);
            specSolicitacaoVaga.DefineParameters(idUnidade);
            var solicitacaoVaga = specSolicitacaoVaga.FirstOrDefault() as SolicitacaoVaga;
            ValideReferenciaDeEntidade(solicitacaoVaga);

            var specOrcamentoPerfil = SpecFactory.Create<OrcamentoPerfilPorIdUnidadeSpec>(Service);
            specOrcamentoPerfil.DefineParameters(idUnidade);
            var orcamentoPerfil = specOrcamentoPerfil.FirstOrDefault() as OrcamentoPerfil;
            ValideReferenciaDeEntidade(orcamentoPerfil);

            var specUsuario = SpecFactory.Create<UsuarioPorIdUnidadeSpec>(Service);
            specUsuario.DefineParameters(idUnidade);
            var usuario = specUsuario.FirstOrDefault() as Usuario;
            ValideReferenciaDeEntidade(usuario);

            // The unit itself is looked up only after the three reference checks; a null result
            // records EntityNotFoundLgValidationException with the id.
            var spec = SpecFactory.Create<SpecFindById<Unidade>>(Service);
            spec.DefineParameters(idUnidade);
            var entity = spec.FirstOrDefault() as Unidade;
            ValideEntidadeNaoEncontrada(entity, idUnidade);

            return entity;
        }

        /// <summary>
        /// A non-null entity means a reference exists, which blocks deletion.
        /// </summary>
        public void ValideReferenciaDeEntidade(object entity)
        {
            if (entity != null)
            {
                AddInconsistency(new UnidadeReferenciadaEmOutraTabelaException());
                RunTheContextValidation();
            }
        }

        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));
                RunTheContextValidation();
            }
        }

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
