/*
 * Reads, lists and writes extracurricular courses and the rows tied to them. Reads go through
 * specification objects. A course or a page of courses is fetched, then each one gets its category
 * names in a language and its workload turned into display text. CadastrarOuEditar is the write
 * entry point. It looks for a course with the same name, first supplier and workload, then routes
 * to Editar or Cadastro. Both run the same chain: resolve suppliers, link instructors, link
 * categories, then write portfolio rows that need those suppliers and the course Id.
 */
using System.Linq;
using System.Collections.Generic;
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Model;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using LgUtilitarios;
using System;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Interfaces;
using LgStatic;
using LgVModel;
using LgEspecificacoes;

namespace LgService
{
    public class CursoExtracurricularService : LgFullService<LgModel.CursoExtracurricular>
    {
        /// <summary>
        /// Reads the base validator through an as cast, so it is null unless the base holds a
        /// CursoExtracurricularValidation.
        /// </summary>
        public LgValidation.CursoExtracurricularValidation Validation => base.Validation as LgValidation.CursoExtracurricularValidation;


        /// <summary>
        /// Looks a course up by Id through the term spec's single-int overload and returns the view
        /// model with categories and display workload filled in. It differs from the base
        /// Find(entity, bool) used by Remocao and Editar, which returns the entity.
        /// </summary>
        public LgModel.VMCursoExtracurricular Find(int IdCurso)
        {
            var vCursoExtracurricularPorTermoSpec = this.CreateSpec<CursoExtracurricularPorTermoSpec>();

            vCursoExtracurricularPorTermoSpec.DefineParameters(IdCurso);

            var retorno = vCursoExtracurricularPorTermoSpec.FirstOrDefault() as LgModel.VMCursoExtracurricular;
            Validation.ValideEntidadeNaoEncontrada(retorno, IdCurso);
            // Enrichment runs only for a found row, so a null result is returned with no category
            // query.
            if (retorno != null)
            {
                var idioma = ObtenhaIdiomaCorrente();

                var cursoCategoriaTraducaoSpec = this.CreateSpec<CursoCategoriaTraducaoPorIdCursoSpec>();

                // Categories are selected by course Id, the entity type and the current language,
                // so the names come back in that language.
                cursoCategoriaTraducaoSpec.DefineParameters(retorno.Id, typeof(LgModel.CursoExtracurricular), idioma);

                // Only one default page of categories is read. If List returns anything other than
                // a List<NomeId>, the as cast leaves Categoria null.
                var cursoCategoria = cursoCategoriaTraducaoSpec.List(PaginacaoPadrao)as List<NomeId>;

                retorno.Categoria = cursoCategoria;
                // CargaHoraria is overwritten in place with the text from
                // ObterHorarioDecimalEmString. Listagem does the same for each row.
                retorno.CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(retorno.CargaHoraria);
            }

            return retorno;

        }

        /// <summary>
        /// Returns the full course view, with the category names in the current language.
        /// </summary>
        public LgModel.VMCursoExtracurricularCompleto Consultar(int id)
        {
            var idioma = ObtenhaIdiomaCorrente();

            var cursoCategoriaTraducaoSpec = this.CreateSpec<CursoExtracurricularCompletoPorIdSpec>();

            cursoCategoriaTraducaoSpec.DefineParameters(id, idioma);

            // Unlike Find, no separate category query or workload conversion follows; the
            // projection is returned as it comes.
            var curso = this.FirstOrDefaultSelect<LgModel.VMCursoExtracurricularCompleto>(cursoCategoriaTraducaoSpec);

            Validation.ValideEntidadeNaoEncontrada(curso, id);
            return curso;
        }

        /// <summary>
        /// Loads the entity with the base Find and hands it to base.Remove. Unlike
        /// DepartamentoService.Remocao, no related rows are removed first and no SaveChanges call
        /// is made here.
        /// </summary>
        public LgModel.CursoExtracurricular Remocao(int id)
        {
            LgModel.CursoExtracurricular CursoExtracurricular = Find(new LgModel.CursoExtracurricular { Id = id }, true);
            
            LgModel.CursoExtracurricular retorno = base.Remove(CursoExtracurricular);

            return retorno;
        }

        /// <summary>
        /// Lists a page of course views filtered by term, type, supplier, segmentation and
        /// workload. Nenhum and empty strings are the defaults and are passed straight to the spec.
        /// </summary>
        public List<LgModel.VMCursoExtracurricular> Listagem(string termo = "",
            LgEnumeradores.EnumTipoDeIniciativa tipo = LgEnumeradores.EnumTipoDeIniciativa.Nenhum,
            string fornecedor = "",
            LgEnumeradores.EnumTipoDeSegmentacao segmentacao = LgEnumeradores.EnumTipoDeSegmentacao.Nenhum,
            string cargaHoraria = "",
            LgEntidades.Idioma idioma = null,
            LgPagination paginacao = null)
        {
            // A null language or pagination falls back to the current language and
            // PaginacaoPadrao. The same language is then used both for the filter and for the
            // category names.
            idioma = idioma ?? ObtenhaIdiomaCorrente();
            paginacao = paginacao ?? PaginacaoPadrao;

            var cursoExtracurricularPorTermoSpec = this.CreateSpec<CursoExtracurricularPorTermoSpec>();

            // The workload text is turned into a decimal before filtering, the reverse of the
            // conversion applied to each result below.
            cursoExtracurricularPorTermoSpec.DefineParameters(termo, tipo, fornecedor, segmentacao, UtilitarioDeParametros.ObterHorarioDecimal(cargaHoraria), idioma);

            var cursoExtracurricular = this.ListSelect<LgModel.VMCursoExtracurricular>(cursoExtracurricularPorTermoSpec, paginacao);

            // Each course on the page triggers its own category query, so a page of 20 courses
            // issues 21 queries in all.
            for (int i = 0; i < cursoExtracurricular.Count; i++)
            {
                var cursoCategoriaTraducaoSpec = this.CreateSpec<CursoCategoriaTraducaoPorIdCursoSpec>();

                cursoCategoriaTraducaoSpec.DefineParameters(cursoExtracurricular[i].Id, typeof(LgModel.CursoExtracurricular), idioma);

                var cursoCategoria = cursoCategoriaTraducaoSpec.List(PaginacaoPadrao) as List<NomeId>;
                cursoExtracurricular[i].Categoria = cursoCategoria;
                cursoExtracurricular[i].CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimalEmString(cursoExtracurricular[i].CargaHoraria);
            }

            return cursoExtracurricular;
        }

        /// <summary>
        /// Returns id/text pairs for a name-term autocomplete. paginacao is passed on as given, so
        /// unlike Listagem a null is not replaced by PaginacaoPadrao.
        /// </summary>
        public List<LgVModel.TextId> ListagemAutoComplete(string termo = "",
            LgPagination paginacao = null)
        {
            var cursoExtracurricularTextIdPorTermoSpec = this.CreateSpec<CursoExtracurricularTextIdPorTermoSpec>();

            cursoExtracurricularTextIdPorTermoSpec.DefineParameters(termo);

            var cursoExtracurricularTextId = this.ListSelect<LgVModel.TextId>(cursoExtracurricularTextIdPorTermoSpec, paginacao);

            return cursoExtracurricularTextId;
        }

        /// <summary>
        /// Overwrites an existing course from the view model. Only Nome is copied onto the entity,
        /// then the instructor, category and portfolio rows are rebuilt from the request. It
        /// returns true, whereas Cadastro returns the new entity, so callers of CadastrarOuEditar
        /// get either type.
        /// </summary>
        internal object Editar(LgModel.VMCursoExtracurricularCompleto entidade, bool testeMockado = false)
        {

            try
            {
                var cursoExtracurricular = Find(new LgModel.CursoExtracurricular { Id = entidade.Id }, true);

                Validation.ValideEntidadeNaoEncontrada(cursoExtracurricular, entidade.Id);


                cursoExtracurricular.Id = cursoExtracurricular.Id;
                cursoExtracurricular.Nome = entidade.Nome;


                cursoExtracurricular = base.Update(cursoExtracurricular);

                // Suppliers are resolved early because TratarPortifolio, at the end of the chain,
                // needs them.
                var fornecedores = TratarFornecedor(entidade.Fornecedores);

                //excluir todos os instrutores e novamente incluir os que vieram no edit
                var cursoExtracurricularInstrutorPorTermoSpec = this.CreateSpec<InstrutorExtracurricularPorTermoSpec>();

                cursoExtracurricularInstrutorPorTermoSpec.DefineParameters("", new List<int> { cursoExtracurricular.Id }, null, null);

                // Each RemoveRange runs before its matching Tratar call, so the rows just added
                // are not caught by the delete.
                CursoExtracurricularInstrutorService.RemoveRange(cursoExtracurricularInstrutorPorTermoSpec);

                TratarInstrutores(entidade.Instrutores, cursoExtracurricular);

                //excluir todas as categorias e novamente incluir a que vieram no edit
                var cursoExtracurricularCursoCategoriaPorTermoSpec = this.CreateSpec<CursoExtracurricularCursoCategoriaPorTermoSpec>();

                cursoExtracurricularCursoCategoriaPorTermoSpec.DefineParameters(new List<int> { cursoExtracurricular.Id }, "", null, "", null);

                CursoExtracurricularCursoCategoriaService.RemoveRange(cursoExtracurricularCursoCategoriaPorTermoSpec);

                TratarCategorias(entidade.Categorias, cursoExtracurricular);

                //Excluir todos os cursos que foram cadastrados e novamente incluir os que vieram no edit
                var portifolioCursoExtracurricularPorCursoEspecificoSpec = this.CreateSpec<PortifolioCursoExtracurricularPorCursoEspecificoSpec>();

                portifolioCursoExtracurricularPorCursoEspecificoSpec.DefineParameters(cursoExtracurricular.Id);

                PortifolioCursoExtracurricularService.RemoveRange(portifolioCursoExtracurricularPorCursoEspecificoSpec);

                TratarPortifolio(entidade, cursoExtracurricular, fornecedores);

                return true;

            }
            catch (ContextLgValidationException contextLgValidationException)
            {
                // Validation failures propagate unchanged. Any other exception is replaced by a
                // plain Exception carrying only the message, so its type and inner exception are
                // not kept.
                throw contextLgValidationException;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Creates a course with Nome and NaoPermitirUsuarioAlterar, then runs the same supplier,
        /// instructor, category and portfolio chain as Editar, with nothing to delete first.
        /// Exceptions are handled the same way as in Editar.
        /// </summary>
        internal object Cadastro(LgModel.VMCursoExtracurricularCompleto entidade, bool testeMockado = false)
        {
            try
            {

                var cursoExtracurricular = new LgModel.CursoExtracurricular
                {
                    Nome = entidade.Nome,
                    NaoPermitirUsuarioAlterar = entidade.NaoPermitirUsuarioAlterar
                };
                // The result of Add replaces the local object, so every linked row below takes its
                // Id and reference from the added entity.
                cursoExtracurricular = base.Add(cursoExtracurricular);

                var fornecedores = TratarFornecedor(entidade.Fornecedores);

                TratarInstrutores(entidade.Instrutores, cursoExtracurricular);

                TratarCategorias(entidade.Categorias, cursoExtracurricular);

                TratarPortifolio(entidade, cursoExtracurricular, fornecedores);

                return cursoExtracurricular;

            }
            catch (ContextLgValidationException contextLgValidationException)
            {
                throw contextLgValidationException;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Chooses between edit and insert. A course counts as already registered when the term
        /// spec finds one with this name, the first supplier's name and the same workload in the
        /// current language, with type and segmentation left at Nenhum.
        /// </summary>
        public object CadastrarOuEditar(LgModel.VMCursoExtracurricularCompleto entidade, bool testeMockado = false)
        {
            var idioma = ObtenhaIdiomaCorrente();

            // Only the first supplier's name takes part in the match. An empty Fornecedores list
            // makes First throw InvalidOperationException before anything is written, and a null
            // list throws ArgumentNullException.
            var fornecedor = entidade.Fornecedores.First().Nome;

            decimal cargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria);

            var retornoValidarCursoCadastrado = this.CreateSpec<CursoExtracurricularPorTermoSpec>();

            retornoValidarCursoCadastrado.DefineParameters(entidade.Nome, LgEnumeradores.EnumTipoDeIniciativa.Nenhum, fornecedor, LgEnumeradores.EnumTipoDeSegmentacao.Nenhum, cargaHoraria, idioma);

            var cursoCadastrado = this.FirstOrDefaultSelect<LgModel.VMCursoExtracurricular>(retornoValidarCursoCadastrado);

            if (cursoCadastrado != null)
            {
                // The found Id replaces whatever Id the request carried, so Editar updates the
                // matched course.
                entidade.Id = cursoCadastrado.Id;

                var returno = Editar(entidade);

                return returno;
            }
            else
            {
                return Cadastro(entidade);
            }
        }

        /// <summary>
        /// With no students, one portfolio row per supplier is written with no curriculum. With
        /// students, each student gets a curriculum through CurriculoService.Cadastrar and one row
        /// per supplier: 3 students and 2 suppliers give 3 Cadastrar calls and 6 rows. With no
        /// suppliers no rows are written, though curricula are still registered for the students.
        /// </summary>
        private void TratarPortifolio(LgModel.VMCursoExtracurricularCompleto entidade, LgModel.CursoExtracurricular cursoExtracurricular, IEnumerable<LgModel.InstituicaoExtracurricular> fornecedores)
        {
            if (!entidade.Alunos.Any())
            {
                foreach (var fornecedor in fornecedores)
                {
                    // Both branches copy the same request fields; only IdCurriculo and Curriculo
                    // are added in the student branch.
                    var mdlPortifolioCursoExtracurricular = new LgModel.PortifolioCursoExtracurricular()
                    {
                        CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria),
                        IdCursoExtracurricular = cursoExtracurricular.Id,
                        CursoExtracurricular = cursoExtracurricular,
                        DataConclusao = entidade.DataConclusao,
                        IdInstituicaoExtracurricular = fornecedor.Id,
                        InstituicaoExtracurricular = fornecedor,
                        Status = entidade.Status,
                        Origem = entidade.Origem,
                        Segmentacao = entidade.Segmentacao,
                        Nivel = entidade.Nivel,
                        Tipo = entidade.Tipo,
                        DataInicio = entidade.DataInicio,
                        DataReteste = entidade.DataReteste
                    };
                    mdlPortifolioCursoExtracurricular = this.PortifolioCursoExtracurricularService.Add(mdlPortifolioCursoExtracurricular);
                }
            }
            else
            {
                foreach (var aluno in entidade.Alunos)
                {
                    var mdlCurriculo = new LgModel.Curriculo() { IdUsuario = aluno.IdUsuario };

                    mdlCurriculo = this.CurriculoService.Cadastrar(mdlCurriculo) as LgModel.Curriculo;

                    foreach (var fornecedor in fornecedores)
                    {
                        var mdlPortifolioCursoExtracurricular = new LgModel.PortifolioCursoExtracurricular()
                        {
                            CargaHoraria = UtilitarioDeParametros.ObterHorarioDecimal(entidade.CargaHoraria),
                            IdCursoExtracurricular = cursoExtracurricular.Id,
                            CursoExtracurricular = cursoExtracurricular,
                            DataConclusao = entidade.DataConclusao,
                            IdInstituicaoExtracurricular = fornecedor.Id,
                            InstituicaoExtracurricular = fornecedor,
                            Status = entidade.Status,
                            IdCurriculo = mdlCurriculo.Id,
                            Curriculo = mdlCurriculo,
                            Origem = entidade.Origem,
                            Segmentacao = entidade.Segmentacao,
                            Nivel = entidade.Nivel,
                            Tipo = entidade.Tipo,
                            DataInicio = entidade.DataInicio,
                            DataReteste = entidade.DataReteste
                        };

                        mdlPortifolioCursoExtracurricular = this.PortifolioCursoExtracurricularService.Add(mdlPortifolioCursoExtracurricular);
                    }

                }
            }
        }

        /// <summary>
        /// Links the course to each requested category. Each category is loaded by Id and its Id
        /// copied onto the link. Repeated Ids in the request give repeated links, as nothing here
        /// removes duplicates.
        /// </summary>
        private void TratarCategorias(IEnumerable<NomeId> entidadeCategorias, LgModel.CursoExtracurricular cursoExtracurricular)
        {
            foreach (var entidadeCategoria in entidadeCategorias)
            {
                var mdlCategoria = this.CursoCategoriaService.Find(new LgModel.CursoCategoria { Id = entidadeCategoria.Id }, true);
                var mdlCursoExtracurricularCursoCategoria = new LgModel.CursoExtracurricularCursoCategoria()
                {
                    IdCursoCategoria = mdlCategoria.Id,
                    IdCursoExtracurricular = cursoExtracurricular.Id,
                    CursoExtracurricular = cursoExtracurricular
                };
                CursoExtracurricularCursoCategoriaService.Add(mdlCursoExtracurricularCursoCategoria);
            }
        }

        /// <summary>
        /// Links each requested instructor name to the course. A matching Instrutor is used first,
        /// and a Usuario is searched by the same name only when none is found. The link always
        /// keeps NomeInstrutor and carries the instructor, the user or neither.
        /// </summary>
        private void TratarInstrutores(IEnumerable<NomeId> entidadeInstrutores, LgModel.CursoExtracurricular cursoExtracurricular)
        {
            foreach (var instrutor in entidadeInstrutores)
            {
                LgModel.Instrutor mdlInstrutor = null;
                LgModel.Usuario mdlUsuario = null;

                var retornoInstrutor = this.CreateSpec<InstrutorPorTermoSpec>();

                retornoInstrutor.DefineParameters(instrutor.Nome, false);

                mdlInstrutor = retornoInstrutor.FirstOrDefault() as LgModel.Instrutor;

                if (mdlInstrutor == null)
                {
                    var retornoUsuario = this.CreateSpec<UsuarioPorNomeSpec>();

                    retornoUsuario.DefineParameters(instrutor.Nome);

                    mdlUsuario = retornoUsuario.FirstOrDefault() as LgModel.Usuario;
                }


                // IdUsuario is filled from the user's IdPessoa, not from an Id property.
                var mdlCursoExtracurricularInstrutor = new LgModel.CursoExtracurricularInstrutor()
                {
                    CursoExtracurricular = cursoExtracurricular,
                    IdCursoExtracurricular = cursoExtracurricular.Id,
                    Instrutor = mdlInstrutor,
                    IdInstrutor = mdlInstrutor?.Id,
                    Usuario = mdlUsuario,
                    IdUsuario = mdlUsuario?.IdPessoa,
                    NomeInstrutor = instrutor.Nome
                };

                CursoExtracurricularInstrutorService.Add(mdlCursoExtracurricularInstrutor);
            }
        }

        /// <summary>
        /// Turns supplier names into InstituicaoExtracurricular entities. Each name, with Status
        /// set to the enum member name "Ativo", is sent to
        /// InstituicaoExtracurricularService.Consultar, and the returned object is kept. A null
        /// list gives an empty result, which TratarPortifolio then treats as no suppliers.
        /// </summary>
        private IEnumerable<LgModel.InstituicaoExtracurricular> TratarFornecedor(IEnumerable<NomeId> entidadeFornecedores)
        {


            var retorno = new List<LgModel.InstituicaoExtracurricular>();

            if (entidadeFornecedores != null)
            {
                foreach (var fornecedor in entidadeFornecedores)
                {
                    var mdlFornecedor = new LgModel.InstituicaoExtracurricular()
                    {
                        Nome = fornecedor.Nome,
                        Status = LgEnumeradores.EnumTipoStatus.Ativo.ToString()
                    };
                    mdlFornecedor = this.InstituicaoExtracurricularService.Consultar(mdlFornecedor) as LgModel.InstituicaoExtracurricular;

                    retorno.Add(mdlFornecedor);
                }
            }


            return retorno;
        }
    }
}
