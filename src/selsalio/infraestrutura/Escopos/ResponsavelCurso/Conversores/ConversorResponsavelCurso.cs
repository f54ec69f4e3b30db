/*
 * Turns imported ResponsavelDoCursoImportacao rows into ResponsavelCurso objects grouped by user.
 * For each row, it looks up the user by MatriculaUsuario and the course by IdCurso through specs
 * that SpecFactory builds on the given service. Each lookup that finds nothing adds a
 * ConceitoValidacaoImportacao to the caller's list, which the caller owns and reads afterwards. A
 * found course is merged into an earlier entry with the same user id when there is one. Callers
 * obtain the converter through Instancia, because its constructor is private.
 */
using LgImportacao;
using System;
using System.Collections.Generic;
using System.Linq;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao;
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.Escopos.usuario;
using selsalio.infraestrutura.Escopos.curso;
using LgService;
using Selsalio.Arquitetura.Factory;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso.Conversores
{
    public class ConversorResponsavelCurso
    {
        private static ConversorResponsavelCurso _instancia;

        private ConversorResponsavelCurso() { }

        /// <summary>
        /// Example with every lookup found: rows (M1, course 5), (M1, course 7) and (M2, course 5)
        /// give two objects, and the first holds courses 5 and 7. A row whose user or course is not
        /// found adds an error and creates no new object.
        /// </summary>
        public List<Escopos.ResponsavelCurso.ResponsavelCurso> Converta<T>(List<ResponsavelDoCursoImportacao> listaItensImportacao, LgFullService<T> servico, List<ConceitoValidacaoImportacao> listaDeErros) where T : BaseEntity
        {
            List<Escopos.ResponsavelCurso.ResponsavelCurso> listaResponsaveis = new List<Escopos.ResponsavelCurso.ResponsavelCurso>();

            foreach (ResponsavelDoCursoImportacao itemImportacao in listaItensImportacao)
            {
                bool contemErro = false;

                var responsavelNovo = new Escopos.ResponsavelCurso.ResponsavelCurso();

                var specResponsavelPorMatricula = SpecFactory.Create<usuario.UsuarioPorMatriculaSpec>(servico);
                specResponsavelPorMatricula.DefineParameters(itemImportacao.MatriculaUsuario);

                // The lookup result passes through Converta(object), so a missing match becomes 0,
                // which the next check treats as not found.
                int idUsuarioResponsavel = Converta(specResponsavelPorMatricula.FirstOrDefault());

                if (idUsuarioResponsavel != 0)
                {
                    responsavelNovo.IdUsuario = idUsuarioResponsavel;
                }
                else
                {
                    ConceitoValidacaoImportacao erro = new ConceitoValidacaoImportacao()
                    {
                        Linha = itemImportacao.Linha,
                        Conceito = "Matrícula do responsável",
                        Mensagem = servico.ObtenhaResource("NaoEncontrado")
                    };

                    listaDeErros.Add(erro);
                    contemErro = true;
                }

                var specsCurso = SpecFactory.Create<curso.CursoPorIdSpec>(servico);
                specsCurso.DefineParameters(itemImportacao.IdCurso);
                int idCurso = Converta(specsCurso.FirstOrDefault());

                if (idCurso != 0)
                {
                    // This runs even when the user lookup failed and the id is 0; contemErro then
                    // keeps responsavelNovo out of the result.
                    AdicioneCurso(listaResponsaveis, idUsuarioResponsavel, idCurso, responsavelNovo);
                }
                else
                {
                    ConceitoValidacaoImportacao erro = new ConceitoValidacaoImportacao()
                    {
                        Linha = itemImportacao.Linha,
                        Conceito = "Id do curso",
                        Mensagem = servico.ObtenhaResource("NaoEncontrado")
                    };

                    listaDeErros.Add(erro);
                    contemErro = true;
                }

                // A row whose course was merged into an existing entry leaves responsavelNovo with
                // no courses, so it is dropped here instead of creating a second entry for the
                // same user.
                if (!contemErro && responsavelNovo.Cursos.Count > 0)
                {

                    listaResponsaveis.Add(responsavelNovo);
                }

            }

            return listaResponsaveis;
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards. The
        /// converter keeps no state between calls to Converta.
        /// </summary>
        public static ConversorResponsavelCurso Instancia()
        {
            if (_instancia == null)
            {
                _instancia = new ConversorResponsavelCurso();
            }
            return _instancia;
        }

        private void AdicioneCurso(List<Escopos.ResponsavelCurso.ResponsavelCurso> listaResponsaveis, int idUsuarioResponsavel, int idCurso, Escopos.ResponsavelCurso.ResponsavelCurso responsavelNovo)
        {
            Escopos.ResponsavelCurso.CursoResponsavelCurso cursoResponsavel = new Escopos.ResponsavelCurso.CursoResponsavelCurso()
            {
                IdCurso = idCurso
            };

            // Matches by user id only, and only among the entries already built in the current
            // Converta call.
            var responsavelExistente = listaResponsaveis.FirstOrDefault(itemResponsavel => itemResponsavel.IdUsuario == idUsuarioResponsavel);

            if (responsavelExistente != null)
            {
                // Skips a course this user already has, so repeated rows do not duplicate it.
                if (!responsavelExistente.Cursos.Exists(curso => curso.IdCurso == idCurso))
                {
                    responsavelExistente.Cursos.Add(cursoResponsavel);
                }
            }
            else
            {
                // The user's first course in this run goes on the new object, which Converta adds
                // to the list only if the row had no errors.
                responsavelNovo.Cursos.Add(cursoResponsavel);
            }
        }

        /// <summary>
        /// Parses the value's ToString text. An int or numeric string gives its number, while null
        /// or non-numeric text gives 0; for example, 42 gives 42 and "abc" gives 0.
        /// </summary>
        private int Converta(object valor)
        {
            if (valor != null && Int32.TryParse(valor.ToString(), out int retorno))
            {
                return retorno;
            }

            return 0;
        }
    }



}
