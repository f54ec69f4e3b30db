/*
 * Reads extracurricular course records from the first worksheet of a spreadsheet, starting at row
 * 3, and splits them into accepted records and validation errors. Each row's cells are read by
 * fixed column positions. The coded columns are mapped through private enums to their names or to
 * an empty string, and the result is handed to a ValidacaoCursoExtracurricular. That validator
 * first decides whether the row is empty, which ends the reading, and otherwise runs
 * required-field and length checks. Rows with no errors are returned; rows with errors add their
 * messages to the out list and are dropped.
 */
using ClosedXML.Excel;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LgImportacao
{
    public static class ImportacaoCursoExtracurricular
    {
        #region Enums

        /// <summary>
        /// Column positions in the sheet, 1-based as ClosedXML cells are. Members after INSTRUTOR
        /// take the next value in sequence, so TIPO_DO_CURSO is 8, NIVEL 9, DATA_INICIO 10, and so
        /// on up to NAOPERMITIR at 17. Inserting a member in the middle shifts every later column.
        /// </summary>
        private enum enumColunasCursoExtracurricular
        {
            TIPO = 1,
            TITULO = 2,
            FORNECEDOR = 3,
            CATEGORIA = 4,
            SEGMENTACAO = 5,
            CARGA_HORARIA = 6,
            INSTRUTOR = 7,
            TIPO_DO_CURSO,
            NIVEL,
            DATA_INICIO,
            DATA_CONCLUSAO,
            DATA_RETESTE,
            DOCUMENTO_TIPO,
            DOCUMENTO,
            STATUS,
            NOTA,
            NAOPERMITIR
        }

        /// <summary>
        /// Text codes accepted for the Tipo column. Nenhum is the zero value that Enum.TryParse
        /// leaves when the text does not match, and the reader turns it into an empty string. The
        /// other enums below follow the same pattern.
        /// </summary>
        private enum enumTipoIniciativaImportacao
        {
            Nenhum,
            Empresa,
            Usuario
        }

        private enum enumSegmentacaoImportacao
        {
            Nenhum,
            Comportamental,
            Tecnica
        }

        private enum enumTipoDocumentoImportacao
        {
            Nenhum,
            Cpf,
            Rg,
            Passaporte,
            Outro
        }

        private enum enumStatusCursoExtracurricularImportacao
        {
            Nenhum,
            EmAndamento,
            Aprovado,
            Reprovado,
            Ausente,
            Cancelado,
            Desistente,
            SemConceito,
            Trancado
        }

        #endregion Enums

        /// <summary>
        /// Returns the accepted rows, and through listaErros the errors from every rejected row. A
        /// row is rejected when a required field is blank or a length limit is exceeded, and a
        /// rejected row does not stop the loop. Reading stops at the first row whose checked fields
        /// are all blank, so rows after a gap are never read.
        /// </summary>
        public static List<CursoExtracurricularImportacao> ObterCursosExtracurricularDoArquivo(string nomeArquivo, out List<ConceitoValidacaoImportacao> listaErros)
        {
            try
            {
                var workbook = new XLWorkbook(nomeArquivo ?? String.Empty);
                var workSheet = workbook.Worksheet(1);
                // Rows 1 and 2 are skipped; data is expected from row 3 on.
                var linhaAtual = 3;

                List<CursoExtracurricularImportacao> listaDadosDaPlanilha = new List<CursoExtracurricularImportacao>();

                listaErros = new List<ConceitoValidacaoImportacao>();

                // No row limit: the only normal exit is the empty-row test below.
                while (true)
                {
                    CursoExtracurricularImportacao cursoExtracurricularImportacao = new CursoExtracurricularImportacao();
                    cursoExtracurricularImportacao.Linha = linhaAtual;

                    // Each cell value is turned into text with ToString, so numbers and dates
                    // arrive as their string forms and are stored unparsed.
                    var tipo = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.TIPO).Value.ToString();
                    var titulo = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.TITULO).Value.ToString();
                    var fornecedor = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.FORNECEDOR).Value.ToString();
                    var categoria = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.CATEGORIA).Value.ToString();
                    var segmentacao = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.SEGMENTACAO).Value.ToString();
                    var nivel = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.NIVEL).Value.ToString();
                    var cargaHoraria = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.CARGA_HORARIA).Value.ToString();
                    var instrutor = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.INSTRUTOR).Value.ToString();
                    var nota = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.NOTA).Value;
                    var tipoDocumento = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.DOCUMENTO_TIPO).Value.ToString();
                    var documento = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.DOCUMENTO).Value.ToString();
                    var status = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.STATUS).Value.ToString();
                    var tipoDoCurso = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.TIPO_DO_CURSO).Value.ToString();
                    var dataInicio = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.DATA_INICIO).Value.ToString();
                    var dataReTeste = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.DATA_RETESTE).Value.ToString();
                    var dataConclusao = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.DATA_CONCLUSAO).Value.ToString();
                    var naoPermitir = workSheet.Cell(linhaAtual, (int)enumColunasCursoExtracurricular.NAOPERMITIR).Value.ToString();



                    // This Enum.TryParse overload is case-sensitive and also accepts numeric text,
                    // so 'Empresa' or '1' become Empresa, while 'empresa' leaves Nenhum.
                    enumTipoIniciativaImportacao tipoEnum;
                    Enum.TryParse(tipo, out tipoEnum);

                    enumSegmentacaoImportacao segmentacaoEnum;
                    Enum.TryParse(segmentacao, out segmentacaoEnum);

                    // A failed parse leaves decimalNota at 0 and naoPermitirAlterarBool at false.
                    // So a blank or unreadable NOTA becomes 0, parsed with the current culture's
                    // separators, and NAOPERMITIR is true only for text such as 'true' or 'TRUE'.
                    bool naoPermitirAlterarBool = false;
                    decimal decimalNota;
                    decimal.TryParse(nota.ToString(), out decimalNota);
                    bool.TryParse(naoPermitir, out naoPermitirAlterarBool);

                    cursoExtracurricularImportacao.Tipo = tipoEnum == enumTipoIniciativaImportacao.Nenhum ? string.Empty : tipoEnum.ToString();
                    cursoExtracurricularImportacao.Titulo = titulo;
                    cursoExtracurricularImportacao.Fornecedor = fornecedor;
                    cursoExtracurricularImportacao.Categoria = categoria;
                    cursoExtracurricularImportacao.Segmentacao = segmentacaoEnum == enumSegmentacaoImportacao.Nenhum ? string.Empty : segmentacaoEnum.ToString();
                    cursoExtracurricularImportacao.CargaHoraria = cargaHoraria.ToString();
                    cursoExtracurricularImportacao.Instrutor = instrutor;
                    cursoExtracurricularImportacao.Nota = decimalNota;
                    cursoExtracurricularImportacao.TipoDoCurso = tipoDoCurso;
                    cursoExtracurricularImportacao.Nivel = nivel;
                    cursoExtracurricularImportacao.DataInicio = dataInicio;
                    cursoExtracurricularImportacao.DataReteste = dataReTeste;
                    cursoExtracurricularImportacao.DataConclusao = dataConclusao;
                    cursoExtracurricularImportacao.NaoPermitirUsuarioAlterar = naoPermitirAlterarBool;

                    enumTipoDocumentoImportacao tipoDocEnum;
                    enumStatusCursoExtracurricularImportacao statusEnum;

                    Enum.TryParse(tipoDocumento, out tipoDocEnum);
                    Enum.TryParse(status, out statusEnum);

                    // An unrecognised or blank document type becomes empty here and is then
                    // reported by the required-field check as a missing 'Documento Tipo'.
                    cursoExtracurricularImportacao.TipoDocumento = tipoDocEnum == enumTipoDocumentoImportacao.Nenhum ? string.Empty : tipoDocEnum.ToString();

                    // For CPF, every non-digit character is removed, so '12.345-6' becomes
                    // '123456'. Other document types keep their text, only trimmed.
                    if (tipoDocEnum == enumTipoDocumentoImportacao.Cpf)
                    {
                        cursoExtracurricularImportacao.Documento = Regex.Replace(documento, "[^0-9]+", "");
                    }
                    else
                    {
                        cursoExtracurricularImportacao.Documento = documento.Trim();
                    }

                    // As with the document type, an unrecognised status becomes empty and is then
                    // reported as a missing 'Status'.
                    cursoExtracurricularImportacao.Status = statusEnum == enumStatusCursoExtracurricularImportacao.Nenhum ? string.Empty : statusEnum.ToString();

                    // The validator takes its own copy of the fields here, so the CPF padding
                    // applied later does not reach it.
                    ValidacaoCursoExtracurricular validacaoCurso = new ValidacaoCursoExtracurricular(cursoExtracurricularImportacao);

                    // A blank row ends the import. It is tested before any error is recorded, so
                    // the trailing empty row never produces required-field messages.
                    if (validacaoCurso.LinhaEstaVazia())
                    {
                        break;
                    }

                    // Both checks always run, so one row can contribute errors to both lists.
                    var errosItensObrigatorios = validacaoCurso.VerificarItensObrigatorio();
                    var errosItensValidos = validacaoCurso.VerificarDadosValidos();

                    if (!errosItensObrigatorios.Any() && !errosItensValidos.Any())
                    {
                        // Padding to 11 digits happens only after validation, e.g. '1234567890'
                        // becomes '01234567890'. Values already 11 or more characters long are
                        // unchanged.
                        if (tipoDocEnum == enumTipoDocumentoImportacao.Cpf)
                        {
                            cursoExtracurricularImportacao.Documento = cursoExtracurricularImportacao.Documento.PadLeft(11, '0');
                        }

                        listaDadosDaPlanilha.Add(cursoExtracurricularImportacao);
                    }
                    else
                    {
                        // Rejected rows are not returned. Their errors carry the row number from
                        // Linha so they can be matched back to the sheet.
                        listaErros.AddRange(errosItensObrigatorios);
                        listaErros.AddRange(errosItensValidos);
                    }

                    linhaAtual++;
                }

                workbook.Dispose();
                return listaDadosDaPlanilha;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Holds one row's values. Tipo, Segmentacao, TipoDocumento and Status hold an enum name or an
    /// empty string. Dates, workload and the free-text fields hold the cell text as read. The
    /// reader always sets Nota, falling back to 0.
    /// </summary>
    public class CursoExtracurricularImportacao : ConceitoImportacao
    {
        public string Tipo { get; set; }

        public string Nivel { get; set; }

        public string Titulo { get; set; }

        public string Fornecedor { get; set; }

        public string Categoria { get; set; }

        public string Segmentacao { get; set; }

        public string CargaHoraria { get; set; }

        public string Instrutor { get; set; }

        public string TipoDocumento { get; set; }

        public string Documento { get; set; }

        public string Status { get; set; }

        public decimal? Nota { get; set; }

        public string DataConclusao { get; set; }

        public string TipoDoCurso { get; set; }

        public string DataInicio { get; set; }

        public string DataReteste { get; set; }

        public bool NaoPermitirUsuarioAlterar { get; set; }
    }

    /// <summary>
    /// Checks one imported row. The constructor snapshots the needed fields into a private object,
    /// after which LinhaEstaVazia, VerificarItensObrigatorio and VerificarDadosValidos can be
    /// called in any order. The reader calls the empty-row test first.
    /// </summary>
    public class ValidacaoCursoExtracurricular
    {
        /// <summary>
        /// Inclusive maximum length: 100 characters pass, 101 fail.
        /// </summary>
        private const int LIMITE_CARACTERES = 100;
        
        private ValidacaoCursoExtracurricularImportacao ObjetoValidacao { get; }

        public ValidacaoCursoExtracurricular(CursoExtracurricularImportacao cursoImportado)
        {
            ObjetoValidacao = PreencherObjetoValidacaoCursoExtracurricular(cursoImportado);
        }

        /// <summary>
        /// True when all eight fields that VerificarItensObrigatorio requires are blank or
        /// whitespace. Tipo, Categoria, Segmentacao, Instrutor, Nivel, TipoDoCurso and the retest
        /// date are not looked at, so a row holding only those counts as empty and stops the
        /// import.
        /// </summary>
        public bool LinhaEstaVazia()
        {
            if (string.IsNullOrWhiteSpace(ObjetoValidacao.Titulo) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.Fornecedor) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.CargaHoraria) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.TipoDocumento) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.Documento) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.Status) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.DataConclusao) &&
                string.IsNullOrWhiteSpace(ObjetoValidacao.DataInicio))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs length checks on Nivel and TipoDoCurso only; a null or empty value passes. The
        /// exception object is created only for its localised message and is not thrown.
        /// </summary>
        public IEnumerable<ConceitoValidacaoImportacao> VerificarDadosValidos()
        {
            var listaErros = new List<ConceitoValidacaoImportacao>();

            LgValidationException validaoMaximoCaracteres = new LgGlobalizeValidationException("validacaoMaximoCaracteres", true, LIMITE_CARACTERES.ToString());

            if (!string.IsNullOrEmpty(ObjetoValidacao.Nivel) && ObjetoValidacao.Nivel.Length > LIMITE_CARACTERES)
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Nivel.",
                    Mensagem = validaoMaximoCaracteres.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            // TipoDoCurso errors are reported under the concept 'Tipo.'.
            if (!string.IsNullOrEmpty(ObjetoValidacao.TipoDoCurso) && ObjetoValidacao.TipoDoCurso.Length > LIMITE_CARACTERES)
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Tipo.",
                    Mensagem = validaoMaximoCaracteres.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            return listaErros;
        }

        /// <summary>
        /// Adds one error for each required field that is blank or whitespace only. The reader
        /// calls this only for rows LinhaEstaVazia did not treat as empty, and both methods test
        /// the same eight fields. So a row reaching here yields at most seven errors.
        /// </summary>
        public IEnumerable<ConceitoValidacaoImportacao> VerificarItensObrigatorio()
        {
            var listaErros = new List<ConceitoValidacaoImportacao>();

            LgValidationException validaoObrigatorio = new LgGlobalizeValidationException("campoObrigatorio", false, string.Empty);

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.Titulo))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Titulo",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.Fornecedor))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Fornecedor",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.CargaHoraria))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Carga Horaria",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.TipoDocumento))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Documento Tipo",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.Documento))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Documento",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.Status))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Status",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.DataConclusao))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Data de Conclusao",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            if (string.IsNullOrWhiteSpace(ObjetoValidacao.DataInicio))
            {
                ConceitoValidacaoImportacao mensagemErro = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoValidacao.Linha,
                    Conceito = "Data de Inicio",
                    Mensagem = validaoObrigatorio.GlobalizedMessage
                };

                listaErros.Add(mensagemErro);
            }

            return listaErros;
        }

        /// <summary>
        /// Copies the fields used by the checks. A null course gives an object whose fields keep
        /// their defaults, which LinhaEstaVazia then treats as empty.
        /// </summary>
        private ValidacaoCursoExtracurricularImportacao PreencherObjetoValidacaoCursoExtracurricular(CursoExtracurricularImportacao cursoImportado)
        {
            ValidacaoCursoExtracurricularImportacao objetoValidacao = new ValidacaoCursoExtracurricularImportacao();

            if (cursoImportado != null)
            {
                objetoValidacao.Linha = cursoImportado.Linha;
                objetoValidacao.Titulo = cursoImportado.Titulo;
                objetoValidacao.Fornecedor = cursoImportado.Fornecedor;
                objetoValidacao.CargaHoraria = cursoImportado.CargaHoraria;
                objetoValidacao.TipoDocumento = cursoImportado.TipoDocumento;
                objetoValidacao.Documento = cursoImportado.Documento;
                objetoValidacao.Status = cursoImportado.Status;
                objetoValidacao.DataConclusao = cursoImportado.DataConclusao;
                objetoValidacao.DataInicio = cursoImportado.DataInicio;
                objetoValidacao.TipoDoCurso = cursoImportado.TipoDoCurso;
                objetoValidacao.Nivel = cursoImportado.Nivel;
            }

            return objetoValidacao;
        }

        internal class ValidacaoCursoExtracurricularImportacao : ConceitoImportacao
        {
            public string Titulo { get; set; }

            public string Fornecedor { get; set; }

            public string CargaHoraria { get; set; }

            public string TipoDoCurso { get; set; }

            public string Nivel { get; set; }

            public string TipoDocumento { get; set; }

            public string Documento { get; set; }

            public string Status { get; set; }

            public string DataConclusao { get; set; }

            public string DataInicio { get; set; }
        }
    }
}
