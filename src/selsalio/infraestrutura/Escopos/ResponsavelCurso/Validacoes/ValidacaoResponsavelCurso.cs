/*
 * Checks import rows read from the spreadsheet. LinhaEstaVazia marks where the data ends.
 * VerificarItensObrigatorio returns one error per missing field, each tagged with the row number.
 * Both methods treat an empty matricula and a course id of 0 as missing.
 */
using Selsalio.Arquitetura.Exceptions.ValidationException;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao;
using LgImportacao;
using System.Collections.Generic;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso.Validacoes
{
    public class ValidacaoResponsavelCurso : ConceitoImportacao
    {
        public bool LinhaEstaVazia(ResponsavelDoCursoImportacao objetoValidacao)
        {
            // A row is empty only when both fields are missing; a row with just one of them
            // missing is checked for errors instead.
            if (string.IsNullOrEmpty(objetoValidacao.MatriculaUsuario) && objetoValidacao.IdCurso == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty list when both fields are present. Example: row 7 with a matricula but
        /// course 0 gives one error with Linha 7 and Conceito "Id do curso".
        /// </summary>
        public List<ConceitoValidacaoImportacao> VerificarItensObrigatorio(ResponsavelDoCursoImportacao objetoValidacao)
        {
            var erros = new List<ConceitoValidacaoImportacao>();
            // Both errors share the message looked up under the "campoObrigatorio" key.
            var globalizedValidacaoObrigatoriedadeNaoInformada = new LgGlobalizeValidationException("campoObrigatorio", false, "");
            if (string.IsNullOrEmpty(objetoValidacao.MatriculaUsuario))
            {
                var erroMatriculaObrigatorio = new ConceitoValidacaoImportacao()
                {
                    Linha = objetoValidacao.Linha,
                    Conceito = "Matrícula",
                    Mensagem = globalizedValidacaoObrigatoriedadeNaoInformada.GlobalizedMessage
                };
                erros.Add(erroMatriculaObrigatorio);
            }
            if (objetoValidacao.IdCurso == 0)
            {
                var erroDescricaoObrigatorio = new ConceitoValidacaoImportacao()
                {
                    Linha = objetoValidacao.Linha,
                    Conceito = "Id do curso",
                    Mensagem = globalizedValidacaoObrigatoriedadeNaoInformada.GlobalizedMessage
                };
                erros.Add(erroDescricaoObrigatorio);
            }
            return erros;
        }
    }
}
