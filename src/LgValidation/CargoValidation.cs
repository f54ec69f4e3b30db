/*
 * Decides whether a Cargo may be deleted. Deletar first rejects a non-positive id. It then runs
 * one specification for each of eight related entity types, each created by SpecFactory over the
 * inherited Service and filtered by the cargo id, and flags the id when any of them returns a row.
 * Only after these reference checks does it load the Cargo itself and flag it when missing. The
 * loaded Cargo goes back to the caller. Each helper records one inconsistency and immediately
 * calls RunTheContextValidation, so the order of the blocks decides which check runs first.
 */
using LgEspecificacoes;
using LgException;
using LgModel;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Extensions;
namespace LgValidation
{
    public class CargoValidation : LgValidation<Cargo>
    {
        /// <summary>
        /// For id 5 with a Posicao row that points at cargo 5, the Posicao block adds
        /// CargoReferenciadoEmOutraTabelaException before the Cargo lookup is ever built.
        /// </summary>
        public Cargo Deletar(int idCargo)
        {
            ValideIdMaiorQueZero(idCargo);
            // Every block has the same shape: create the spec over Service, set the cargo id, take
            // the first match and cast it. The `as` cast yields null for a result of another type,
            // which counts as no reference.
            var SpecSolicitacaoVagaEtapa = SpecFactory.Create<SolicitacaoVagaEtapaPorIdCargoSpec>(Service);
            SpecSolicitacaoVagaEtapa.DefineParameters(idCargo);
            var solicitacao = SpecSolicitacaoVagaEtapa.FirstOrDefault() as SolicitacaoVagaEtapa;
            ValideReferenciaDeEntidade(solicitacao);

            //Solicitação de Treinamento Etapa
            var SpecSolicitacaoTreinamento = SpecFactory.Create<SolicitacaoTreinamentoEtapaPorIdCargoSpec>(Service);
            SpecSolicitacaoTreinamento.DefineParameters(idCargo);
            var solicitacaoTreinamento = SpecSolicitacaoTreinamento.FirstOrDefault() as SolicitacaoTreinamentoEtapa;
            ValideReferenciaDeEntidade(solicitacaoTreinamento);

            var SpecCargoCompetencia = SpecFactory.Create<CargoCompetenciaPorIdCargoSpec>(Service);
            SpecCargoCompetencia.DefineParameters(idCargo);
            var cargoCompetencia = SpecCargoCompetencia.FirstOrDefault() as CargoCompetencia;
            ValideReferenciaDeEntidade(cargoCompetencia);

            var SpecPortifolioDepoimento = SpecFactory.Create<PortifolioDepoimentoPorIdCargoSpec>(Service);
            SpecPortifolioDepoimento.DefineParameters(idCargo);
            var portifolioDepoimento = SpecPortifolioDepoimento.FirstOrDefault() as PortifolioDepoimento;
            ValideReferenciaDeEntidade(portifolioDepoimento);

            var SpecAprovadorTreinamento = SpecFactory.Create<AprovadorTreinamentoPorIdCargoSpec>(Service);
            SpecAprovadorTreinamento.DefineParameters(idCargo);
            var aprovadorTreinamento = SpecAprovadorTreinamento.FirstOrDefault() as AprovadorTreinamento;
            ValideReferenciaDeEntidade(aprovadorTreinamento);

            var SpecAprovadorVaga = SpecFactory.Create<AprovadorVagaPorIdCargoSpec>(Service);
            SpecAprovadorVaga.DefineParameters(idCargo);
            var aprovadorVaga = SpecAprovadorVaga.FirstOrDefault() as AprovadorVaga;
            ValideReferenciaDeEntidade(aprovadorVaga);

            var SpecPosicao = SpecFactory.Create<PosicaoPorIdCargoSpec>(Service);
            SpecPosicao.DefineParameters(idCargo);
            var posicao = SpecPosicao.FirstOrDefault() as Posicao;
            ValideReferenciaDeEntidade(posicao);

            var SpecTrilhaEmpresaCArgo = SpecFactory.Create<TrilhaEmpresaCargoPorIdCargoSpec>(Service);
            SpecTrilhaEmpresaCArgo.DefineParameters(idCargo);
            var trilhaEmpresaCargo = SpecTrilhaEmpresaCArgo.FirstOrDefault() as TrilhaEmpresaCargo;
            ValideReferenciaDeEntidade(trilhaEmpresaCargo);

            // The Cargo itself is looked up only after all reference checks. A missing row is
            // reported with the id as text, for example "5" for id 5.
            var SpecCargo = SpecFactory.Create<SpecFindById<Cargo>>(Service);
            SpecCargo.DefineParameters(idCargo);
            var cargo = SpecCargo.FirstOrDefault() as Cargo;
            ValideEntidadeNaoEncontrada(cargo, idCargo);
            return cargo;
        }
        /// <summary>
        /// Only a non-null result adds the referenced-elsewhere inconsistency. Null means the
        /// queried table has no row for this cargo.
        /// </summary>
        public void ValideReferenciaDeEntidade(object entity)
        {
            if (entity != null)
            {
                AddInconsistency(new CargoReferenciadoEmOutraTabelaException());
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
        /// <summary>
        /// Zero and every negative id fail this check; any id from 1 upward passes with no effect.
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
