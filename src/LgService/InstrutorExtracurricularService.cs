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
    /// <summary>
    /// Service for external course instructors.
    /// </summary>
    public class InstrutorExtracurricularService : LgFullService<CursoExtracurricularInstrutor>
    {

        public new LgValidation.InstrutorExtracurricularValidation Validation => base.Validation as LgValidation.InstrutorExtracurricularValidation;

        /// <summary>
        /// Id of zero or below: searches by instructor name and may return null. Positive id: a
        /// missing record raises a validation error.
        /// </summary>
        public override CursoExtracurricularInstrutor Find(CursoExtracurricularInstrutor entity, bool checkId = true)
        {
            CursoExtracurricularInstrutor cursoExtracurricularInstrutor = null;
            if (!(entity.Id > 0))
            {
                var spec = CreateSpec<InstrutorExtracurricularPorTermoSpec>();
                spec.DefineParameters(entity.NomeInstrutor);
                cursoExtracurricularInstrutor = spec.FirstOrDefault() as CursoExtracurricularInstrutor;
            }
            else
            {
                var spec = CreateSpec<SpecFindById<CursoExtracurricularInstrutor>>();
                spec.DefineParameters(entity.Id);
                cursoExtracurricularInstrutor = spec.FirstOrDefault() as CursoExtracurricularInstrutor;
                Validation.ValideEntidadeNaoEncontrada(cursoExtracurricularInstrutor, entity.Id);
            }

            return cursoExtracurricularInstrutor;
        }

        #region Listagens

        /// <summary>
        /// Obtenha a lista de instrutores extracurriculares[CursoExtracurricularInstrutor] com possibilidade de filtrar por nome.
        /// </summary>
        /// <param name="nome">Nome do instrutor para filtrar. Se nulo ou vazio não será feita a filtragem, retornando a listagem completa dos instrutores.</param>
        /// <param name="paginacao">Paginação</param>
        /// <returns>Retorna uma lista de CursoExtracurricularInstrutor</returns>
        public List<CursoExtracurricularInstrutor> Listagem(string nome = "", List<int> idCursos = null, List<int> idUsuarios = null, List<int> idInstrutores = null, LgPagination paginacao = null)
        {
            // The same spec also serves Find, which calls it with the name alone.
            var spec = CreateSpec<InstrutorExtracurricularPorTermoSpec>();
            spec.DefineParameters(nome, idCursos, idUsuarios, idInstrutores);
            var VMInstrutorExtracurricular = this.List(spec, paginacao);
            return VMInstrutorExtracurricular;
        }

        /// <summary>
        /// Retorna lista de instrutores e usuários [TextId] com possibilidade de filtrar por nome.
        /// </summary>
        public List<TextId> ListagemInstrutoresAutoComplete(string nome = "", LgPagination paginacao = null)
        {
            var spec = CreateSpec<InstrutorEUsuarioTextIdPorTermoSpec>();
            spec.DefineParameters(nome);
            // The as cast gives null if the spec does not return a List<TextId>.
            List<TextId> list = spec.List(paginacao) as List<TextId>;

            return list;

        }
        #endregion

    }
}
