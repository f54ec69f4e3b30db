/*
 * Decides whether a Departamento can be removed. Remocao rejects a non-positive id, loads the
 * department by id and flags it when missing. It then queries eight related entity types through
 * specifications filtered by the department id, and flags the id when any of them returns a row.
 * Here the existence check runs before the reference checks. Each helper records its inconsistency
 * and calls RunTheContextValidation straight away, and the loaded department is returned after all
 * checks have run.
 */
using LgEspecificacoes;
using LgException;
using LgModel;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Extensions;
using System.Linq;
using LgEntidades;

namespace LgValidation
{
    public class DepartamentoExtracurricularValidation : LgValidation<Departamento>
    {
        /// <summary>
        /// For id 7 with no department row, the not-found inconsistency with text "7" is recorded
        /// before any reference spec is created.
        /// </summary>
        public Departamento Remocao(int idDepartamento)
        {
            ValideIdMaiorQueZero(idDepartamento);
            // SpecFindById is built over the inherited Service. The `as` cast turns a result of
            // another type into null, which the next check treats as not found.
            var SpecDepartamento = SpecFactory.Create<SpecFindById<Departamento>>(Service);
            SpecDepartamento.DefineParameters(idDepartamento);
            var departamento = SpecDepartamento.FirstOrDefault() as Departamento;
            ValideEntidadeNaoEncontrada(departamento, idDepartamento);

            // The eight reference checks below share one shape: create the spec, set the
            // department id, take the first match and pass it with the id to
            // ValideEstaContidoEmOutraTabela. Only the presence of a single row matters, so
            // FirstOrDefault is enough.
            var SpecAprovadorTreinamento = SpecFactory.Create<AprovadorTreinamentoPorIdDepartamentoSpec>(Service);
            SpecAprovadorTreinamento.DefineParameters(idDepartamento);
            var aprovadorTreinamento = SpecAprovadorTreinamento.FirstOrDefault() as AprovadorTreinamento;
            ValideEstaContidoEmOutraTabela(aprovadorTreinamento, idDepartamento);

            var SpecAprovadorVaga = SpecFactory.Create<AprovadorVagaPorIdDepartamentoSpec>(Service);
            SpecAprovadorVaga.DefineParameters(idDepartamento);
            var aprovadorVaga = SpecAprovadorVaga.FirstOrDefault() as AprovadorVaga;
            ValideEstaContidoEmOutraTabela(aprovadorVaga, idDepartamento);

            var SpecDiretorias = SpecFactory.Create<DiretoriaPorIdDepartamentoSpec>(Service);
            SpecDiretorias.DefineParameters(idDepartamento);
            var diretorias = SpecDiretorias.FirstOrDefault() as Diretorias;
            ValideEstaContidoEmOutraTabela(diretorias, idDepartamento);

            var SpecOrcamentoPerfil = SpecFactory.Create<OrcamentoPerfilPorIdDepartamentoSpec>(Service);
            SpecOrcamentoPerfil.DefineParameters(idDepartamento);
            var orcamentoPerfil = SpecOrcamentoPerfil.FirstOrDefault() as OrcamentoPerfil;
            ValideEstaContidoEmOutraTabela(orcamentoPerfil, idDepartamento);

            var SpecPosicao = SpecFactory.Create<PosicaoPorIdDepartamentoSpec>(Service);
            SpecPosicao.DefineParameters(idDepartamento);
            var posicao = SpecPosicao.FirstOrDefault() as Posicao;
            ValideEstaContidoEmOutraTabela(posicao, idDepartamento);

            var SpecSolicitacaoTreinamentoEtapa = SpecFactory.Create<SolicitacaoTreinamentoEtapaPorIdDepartamentoSpec>(Service);
            SpecSolicitacaoTreinamentoEtapa.DefineParameters(idDepartamento);
            var SolicitacaoTreinamentoEtapa = SpecSolicitacaoTreinamentoEtapa.FirstOrDefault() as SolicitacaoTreinamentoEtapa;
            ValideEstaContidoEmOutraTabela(SolicitacaoTreinamentoEtapa, idDepartamento);

            var SpecSolicitacaoVaga = SpecFactory.Create<SolicitacaoVagaPorIdDepartamentoSpec>(Service);
            SpecSolicitacaoVaga.DefineParameters(idDepartamento);
            var SolicitacaoVaga = SpecSolicitacaoVaga.FirstOrDefault() as SolicitacaoVaga;
            ValideEstaContidoEmOutraTabela(SolicitacaoVaga, idDepartamento);

            var SpecSolicitacaoVagaEtapa = SpecFactory.Create<SolicitacaoVagaEtapaPorIdDepartamentoSpec>(Service);
            SpecSolicitacaoVagaEtapa.DefineParameters(idDepartamento);
            var SolicitacaoVagaEtapa = SpecSolicitacaoVagaEtapa.FirstOrDefault() as SolicitacaoVagaEtapa;
            ValideEstaContidoEmOutraTabela(SolicitacaoVagaEtapa, idDepartamento);

            var SpecTrilhaEmpresaDepartamento = SpecFactory.Create<TrilhaEmpresaDepartamentoPorIdDepartamentoSpec>(Service);
            SpecTrilhaEmpresaDepartamento.DefineParameters(idDepartamento);
            var TrilhaEmpresaDepartamento = SpecTrilhaEmpresaDepartamento.FirstOrDefault() as TrilhaEmpresaDepartamento;
            ValideEstaContidoEmOutraTabela(TrilhaEmpresaDepartamento, idDepartamento);

            return departamento;
        }
        /// <summary>
        /// A non-null entity means a row in another table still points at this department. The
        /// inconsistency carries the department id as text, such as "12" for id 12.
        /// </summary>
        public void ValideEstaContidoEmOutraTabela(object entity, int id)
        {
            if (entity != null)
            {
                AddInconsistency(new DepartamentoEmOutraTabelaException(id.ToString()));
                RunTheContextValidation();
            }
        }
        /// <summary>
        /// The inverse test of the one above: null means the lookup found nothing for the id.
        /// </summary>
        public void ValideEntidadeNaoEncontrada(object entity, int id)
        {
            if (entity == null)
            {
                AddInconsistency(new EntityNotFoundLgValidationException(id.ToString()));
                RunTheContextValidation();
            }
        }

        /// <summary>
        /// Zero and negative ids fail, so 0 and -3 are both rejected while 1 passes untouched.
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
