/*
 * Checks NivelDeCargo operations before they proceed. Registration needs an existing Empresa, and
 * editing needs positive ids plus an existing level and Empresa. Removal needs an existing level
 * that no Cargo references, and the translation lookup needs an existing NivelDeCargoTraducao.
 * Each public helper records one inconsistency and immediately calls RunTheContextValidation. The
 * internal methods return the loaded entity to the caller, except ValideCadastro, which returns
 * nothing.
 */
using LgEspecificacoes;
using LgException;
using LgModel;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Extensions;
using LgVModel;
using System.Linq;
using LgEntidades;

namespace LgValidation
{
    public class NivelDeCargoValidation : LgValidation<NivelDeCargo>
    {
        /// <summary>
        /// Only the Empresa side is checked here, with the positivity test placed before the
        /// lookup.
        /// </summary>
        internal void ValideCadastro(PrioridadeNomeIdEmpresa entidade)
        {
            ValideIdMaiorQueZero(entidade.EmpresaId);
            var SpecEmpresa = SpecFactory.Create<SpecFindById<Empresa>>(Service);
            SpecEmpresa.DefineParameters(entidade.EmpresaId);
            var empresa = SpecEmpresa.FirstOrDefault() as Empresa;
            ValideEntidadeNaoEncontrada(empresa, entidade.EmpresaId);
        }

        internal NivelDeCargo Remocao(int idNiveldeCargo)
        {
            ValideIdMaiorQueZero(idNiveldeCargo);
            var SpecNivelDeCargo = SpecFactory.Create<SpecFindById<NivelDeCargo>>(Service);
            SpecNivelDeCargo.DefineParameters(idNiveldeCargo);
            var NivelDeCargo = SpecNivelDeCargo.FirstOrDefault() as NivelDeCargo;
            ValideEntidadeNaoEncontrada(NivelDeCargo, idNiveldeCargo);

            // This Cargo spec receives its parameter through DefinaPatametros, not
            // DefineParameters as the other specs do.
            var SpecCargo = SpecFactory.Create<CargoPorIdEmpresaCargoNivelSpec>(Service);
            SpecCargo.DefinaPatametros(idNiveldeCargo);
            var Cargo = SpecCargo.FirstOrDefault() as Cargo;
            ValideEstaContidoEmOutraTabela(Cargo, idNiveldeCargo);
            return NivelDeCargo;
        }

        /// <summary>
        /// Checks run in this order: level id, Empresa id, level existence, Empresa existence. For
        /// an Id of 0 the first check already records RecursoMenorOuIgualAZero.
        /// </summary>
        internal NivelDeCargo ValideEdicao(PrioridadeNomeIdEmpresa entidade)
        {
            ValideIdMaiorQueZero(entidade.Id);
            ValideIdMaiorQueZero(entidade.EmpresaId);
            var SpecNivelDeCargo = SpecFactory.Create<SpecFindById<NivelDeCargo>>(Service);
            SpecNivelDeCargo.DefineParameters(entidade.Id);
            var NivelDeCargo = SpecNivelDeCargo.FirstOrDefault() as NivelDeCargo;
            ValideEntidadeNaoEncontrada(NivelDeCargo, entidade.Id);
            var SpecEmpresa = SpecFactory.Create<SpecFindById<Empresa>>(Service);
            SpecEmpresa.DefineParameters(entidade.EmpresaId);
            var empresa = SpecEmpresa.FirstOrDefault() as Empresa;
            ValideEntidadeNaoEncontrada(empresa, entidade.EmpresaId);
            return NivelDeCargo;
        }

        /// <summary>
        /// No positivity check comes before this lookup, and the spec receives a second argument of
        /// 1 alongside the level id.
        /// </summary>
        internal NivelDeCargoTraducao ValideTraducao(int IdNivelDeCargo)
        {
            var SpecNivelDeCargo = SpecFactory.Create<NivelDeCargoTraducaoPorIdNivelDeCargoSpec>(Service);
            SpecNivelDeCargo.DefineParameters(IdNivelDeCargo, 1);
            var NivelDeCargo = SpecNivelDeCargo.FirstOrDefault() as NivelDeCargoTraducao;
            ValideEntidadeNaoEncontrada(NivelDeCargo, IdNivelDeCargo);
            return NivelDeCargo;
        }

        /// <summary>
        /// A non-null entity means a Cargo still uses this level. The id goes into the
        /// inconsistency as text.
        /// </summary>
        public void ValideEstaContidoEmOutraTabela(object entity, int id)
        {
            if (entity != null)
            {
                 AddInconsistency(new NivelDeCargoEmOutraTabelaException(id.ToString()));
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
