/*
 * Manages extracurricular-course portfolio entries. Find locates an entry either by id, with a
 * not-found validation, or by its course, institution and curriculum combination, and the other
 * methods build on it. Partial updates copy selected fields and return a view model, removal
 * either flags the entry or deletes it, and CadastrarOuEditar updates an existing combination or
 * adds a new one. Workload is converted with ObterHorarioDecimal on the way in and ObterHorario on
 * the way out.
 */
namespace LgService
{
    using Selsalio.Arquitetura.Extensions;
    using Selsalio.Arquitetura.Specifications;
    using Selsalio.Arquitetura.Validation;
    using LgEnumeradores;
    using LgModel;
    using LgEspecificacoes;
    using System;
    using LgUtilitarios;
    using LgValidation;

    public class PortifolioCursoExtracurricularService : LgFullService<PortifolioCursoExtracurricular>
    {
        /// <summary>
        /// Casts the base validation to this type; the 'as' cast gives null if the base holds a
        /// different validation type.
        /// </summary>
        public PortifolioCursoExtracurricularValidation Validation
        {
            get
            {
                return base.Validation as PortifolioCursoExtracurricularValidation;
            }
        }

        public override PortifolioCursoExtracurricular Find(PortifolioCursoExtracurricular entity, bool checkId = true)
        {
            PortifolioCursoExtracurricular result = null;

            // With checkId false the entry is matched by course, institution and curriculum, and
            // null comes back when none exists, which CadastrarOuEditar relies on.
            if (!checkId)
            {
                var specPortifolioExistente = this.CreateSpec<PortifolioCursoExtracurricularPorCursoEInstituicaoECurriculoSpec>();
                specPortifolioExistente.DefineParameters(entity.IdCursoExtracurricular, entity.IdInstituicaoExtracurricular, entity.IdCurriculo);
                result = specPortifolioExistente.FirstOrDefault() as PortifolioCursoExtracurricular;

            }
            else
            {
                var specPortifolio = this.CreateSpec<SpecFindById<PortifolioCursoExtracurricular>>();
                specPortifolio.DefineParameters(entity.Id);
                result = specPortifolio.FirstOrDefault() as PortifolioCursoExtracurricular;
                // Only the by-id lookup passes its result to the not-found validation.
                this.Validation.ValideEntidadeNaoEncontrada(result, entity.Id);
            }

            return result;
        }

        public VMAlunoPortifolioDadosParciais AtualizarDadosParciais(VMAlunoPortifolioDadosParciais entidade)
        {

            // Loaded by id, so fields missing from the view model keep their stored values.
            var portfolio = this.Find(new PortifolioCursoExtracurricular() { Id = entidade.IdPortifolio }, true);

            portfolio.CargaHoraria = LgUtilitarios.UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria);
            portfolio.DataInicio = entidade.DataInicio;
            portfolio.Status = entidade.Status;
            portfolio.DataConclusao = entidade.DataConclusao;
            portfolio.DataReteste = entidade.DataReteste;
            portfolio.Nota = entidade.Nota;

            // Editar looks the entry up by id again before updating it.
            var portifolioAtualizado =(PortifolioCursoExtracurricular) this.Editar(portfolio);

            // IdUsuario and IdPortifolio are echoed from the input; the other fields come from the
            // updated entity.
            return new VMAlunoPortifolioDadosParciais
            {
                IdCursoExtracurricularEspecifico = portifolioAtualizado.IdCursoExtracurricularEspecifico,
                IdUsuario = entidade.IdUsuario,
                IdPortifolio = entidade.IdPortifolio,
                CargaHoraria = LgUtilitarios.UtilitarioDeParametros.ObterHorario(portifolioAtualizado.CargaHoraria),
                DataInicio = portifolioAtualizado.DataInicio,
                Status = portifolioAtualizado.Status,
                DataReteste = portifolioAtualizado.DataReteste,
                DataConclusao = portifolioAtualizado.DataConclusao,
                Nota = portifolioAtualizado.Nota
            };
        }

        public PortifolioCursoExtracurricular Remover(int id)
        {
            try
            {
                var PortifolioCursoExtracurricular = this.Find(new PortifolioCursoExtracurricular() { Id = id }, true);
                // Removido is set and the row is updated, unlike Deletar, which removes it.
                PortifolioCursoExtracurricular.Removido = true;
                PortifolioCursoExtracurricular = base.Update(PortifolioCursoExtracurricular);

                return PortifolioCursoExtracurricular;
            }
            catch (ContextLgValidationException cex)
            {
                // Validation errors are rethrown; any other exception is replaced by a plain
                // Exception carrying only the message.
                throw cex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public PortifolioCursoExtracurricular Deletar(int id)
        {
            var PortifolioCursoExtracurricular = this.Find(new PortifolioCursoExtracurricular() { Id = id }, true);
            PortifolioCursoExtracurricular = base.Remove(PortifolioCursoExtracurricular);

            return PortifolioCursoExtracurricular;
        }

        internal object Editar(PortifolioCursoExtracurricular entidade)
        {
            try
            {
                PortifolioCursoExtracurricular findEntity = this.Find(entidade, true);

                var resultado = this.Update(entidade);

                return resultado;
            }
            catch (ContextLgValidationException cex)
            {
                throw cex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        internal object CadastrarOuEditar(PortifolioCursoExtracurricular entidade)
        {
            try
            {
                // Looks up by the course, institution and curriculum combination, not by id.
                var findEntity = this.Find(entidade, false);

                if (findEntity != null)
                {
                    // Copying the stored id makes Update target the existing row, so a repeated
                    // combination is updated instead of added again.
                    entidade.Id = findEntity.Id;
                    return this.Update(entidade);
                }

                var result = this.Add(entidade);
                return result;
            }
            catch (ContextLgValidationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
