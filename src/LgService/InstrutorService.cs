/*
 * Manages instructors: lookup by id or by name, a paged name-and-id listing, soft deactivation and
 * hard removal. Remover and Deletar both locate the row through the overridden Find with a
 * positive id, so the by-id branch and its not-found check run first. None of these methods
 * catches exceptions, so failures reach the caller unchanged.
 */
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using LgEnumeradores;
using LgEspecificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;

namespace LgService
{
    public class InstrutorService : LgFullService<Instrutor>
    {

        public new LgValidation.InstrutorValidation Validation => base.Validation as LgValidation.InstrutorValidation;

        public override Instrutor Find(Instrutor entity, bool checkId = true)
        {
            Instrutor instrutor = null;
            // An Id of zero or below falls back to a search by Nome, and only the id branch checks
            // for a missing row.
            if (!(entity.Id > 0))
            {
                var spec = CreateSpec<InstrutorPorTermoSpec>();
                spec.DefineParameters(entity.Nome, false);
                instrutor = spec.FirstOrDefault() as Instrutor;
            }
            else
            {
                var spec = CreateSpec<SpecFindById<Instrutor>>();
                spec.DefineParameters(entity.Id);
                instrutor = spec.FirstOrDefault() as Instrutor;
                Validation.ValideEntidadeNaoEncontrada(instrutor, entity.Id);
            }

            return instrutor;
        }

        /// <summary>
        /// Obtenha todas as VM de Instrutores [NomeId], com possibilidade de usar termo como filtro.
        /// </summary>
        /// <param name="termo">Termo de pesquisa ou nulo para buscar sem parâmetros</param>
        /// <param name="paginacao">Opções de paginação para requisitar. Se for nulo será utilizado a paginação máxima</param>
        /// <returns>NomeId</returns>
        public List<NomeId> Listagem(string termo = "", bool exibirInativos = false, LgPagination paginacao = null)
        {
            var spec = CreateSpec<InstrutorNomeIdPorTermoSpec>();
            spec.DefineParameters(termo, exibirInativos: exibirInativos);
            // ListSelect projects rows straight to NomeId, and exibirInativos is passed through to
            // the spec.
            var niveisEmpresa = this.ListSelect<NomeId>(spec, paginacao);
            return niveisEmpresa;
        }

        public Instrutor Remover(int id)
        {

            Instrutor instrutor = this.Find(new Instrutor { Id = id });
            // Soft removal sets Status to the text of EnumTipoStatus.Inativo and updates the row
            // instead of deleting it.
            instrutor.Status = EnumTipoStatus.Inativo.ToString();
            instrutor = this.Update(instrutor);
            return instrutor;

        }

        public Instrutor Deletar(int id)
        {

            Instrutor instrutor = this.Find(new Instrutor { Id = id });
            // Hard removal of the row found above.
            instrutor = base.Remove(instrutor);
            return instrutor;

        }

    }
}
