/*
 * Reads the first worksheet of an Excel workbook into import rows, one object per spreadsheet row,
 * starting at row 2. Column 1 is the user's matricula as text. Column 2 is the course id, turned
 * into an int by Converta. Reading stops at the first row that ValidacaoResponsavelCurso calls
 * empty. Rows with missing fields add their errors to the caller's list and are left out. All
 * other rows are returned. Callers get the single shared importer through Instancia.
 */
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Validacoes;
using LgImportacao;
using System;
using System.Collections.Generic;
using System.Linq;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao
{
    public class ImportacaoResponsavelCurso
    {
        private static ImportacaoResponsavelCurso _instancia;

        private ImportacaoResponsavelCurso()
        {
        }

        public List<ResponsavelDoCursoImportacao> ObterResponsaveisDoCursoDoArquivo(string nomeArquivo, List<ConceitoValidacaoImportacao> listaDeErros)
        {
            try
            {
                var arquivo = new ClosedXML.Excel.XLWorkbook(nomeArquivo ?? "");
                var worksheet = arquivo.Worksheet(1);
                // Row 1 is not read, so data starts on row 2.
                var NumeroLinha = 2;

                var responsaveis = new List<ResponsavelDoCursoImportacao>();
                var validacao = new ValidacaoResponsavelCurso();

                while (true)
                {
                    var responsavel = new ResponsavelDoCursoImportacao();

                    responsavel.MatriculaUsuario = worksheet.Cell(NumeroLinha, 1).Value.ToString();
                    responsavel.IdCurso = Converta(worksheet.Cell(NumeroLinha, 2).Value.ToString());
                    responsavel.Linha = NumeroLinha;

                    // A course cell that isn't a number reads as 0, so a row with an empty
                    // matricula and course "abc" also counts as empty and ends the import there.
                    if (validacao.LinhaEstaVazia(responsavel))
                    {
                        break;
                    }
                    var erros = validacao.VerificarItensObrigatorio(responsavel);
                    if (erros.Any())
                    {
                        // Errors go into the caller's list, so listaDeErros must be non-null
                        // whenever a row is incomplete.
                        listaDeErros.AddRange(erros);
                    }
                    else
                    {
                        responsaveis.Add(responsavel);
                    }
                    NumeroLinha++;
                }
                arquivo.Dispose();
                return responsaveis;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static ImportacaoResponsavelCurso Instancia()
        {
            if (_instancia == null)
            {
                _instancia = new ImportacaoResponsavelCurso();
            }
            return _instancia;
        }
        /// <summary>
        /// Turns cell text into an int, returning 0 when it doesn't parse: "12" gives 12, "12a" or
        /// "" gives 0. The validator then treats 0 as a missing course id.
        /// </summary>
        private int Converta(string valor)
        {
            int numero;
            if (int.TryParse(valor, out numero))
            {
                return numero;
            }

            return 0;
        }
    }
}
