/*
 * Reads two kinds of target-audience spreadsheet from the first worksheet: rows of organisation
 * rules, and rows identifying specific users by document type and number. Both readers pass row 1
 * to ValidacaoImportacaoPublicoAlvo as a header. The header check replaces the error list, and
 * reading stops there if the check fails. After that, rows are added one by one until the
 * validator reports an empty row. The readers do not check individual data rows for errors, so
 * every message in listaErros comes from the header check.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;

namespace LgImportacao
{
    public static class ImportacaoPublicoAlvo
    {
        #region Enums

        /// <summary>
        /// Each code column is followed two columns later by its name column (1 and 3, 5 and 7, up
        /// to 17 and 19). The even columns in between are not read.
        /// </summary>
        private enum enumColunasImportacaoRegras
        {
            EMPRESA_COD = 1,
            EMPRESA_NOME = 3,
            CARGO_COD = 5,
            CARGO_NOME = 7,
            NIVEL_CARGO_COD = 9,
            NIVEL_CARGO_NOME = 11,
            DEPARTAMENTO_COD = 13,
            DEPARTAMENTO_NOME = 15,
            UNIDADE_COD = 17,
            UNIDADE_NOME = 19
        }

        private enum enumColunasImportacaoUsuariosEspeficos
        {
            TIPO_DOCUMENTO = 1,
            DOCUMENTO = 2
        }

        private enum enumTipoDocumentoImportacao
        {
            Nenhum,
            Cpf,
            Rg,
            Passaporte,
            Outro
        }

        #endregion Enums

        /// <summary>
        /// Returns the rule rows from row 2 until the first empty row. With an invalid header the
        /// loop ends at once and the list is empty. listaErros is whatever the header check hands
        /// back, so data rows never add to it.
        /// </summary>
        public static List<RegrasImportacao> ObterRegrasDoArquivo(string nomeArquivo, out List<ConceitoValidacaoImportacao> listaErros)
        {
            try
            {
                var workbook = new XLWorkbook(nomeArquivo ?? String.Empty);
                var workSheet = workbook.Worksheet(1);
                var linhaAtual = 1;

                listaErros = new List<ConceitoValidacaoImportacao>();

                List<RegrasImportacao> listaDadosDaPlanilha = new List<RegrasImportacao>();

                while (true)
                {
                    RegrasImportacao regrasImportacao = new RegrasImportacao();
                    regrasImportacao.Linha = linhaAtual;

                    var empresaCodigo = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.EMPRESA_COD).Value.ToString();
                    var empresaNome = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.EMPRESA_NOME).Value.ToString();
                    var cargoCodigo = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.CARGO_COD).Value.ToString();
                    var cargoNome = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.CARGO_NOME).Value.ToString();
                    var nivelCargoCodigo = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.NIVEL_CARGO_COD).Value.ToString();
                    var nivelCargoNome = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.NIVEL_CARGO_NOME).Value.ToString();
                    var departamentoCodigo = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.DEPARTAMENTO_COD).Value.ToString();
                    var departamentoNome = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.DEPARTAMENTO_NOME).Value.ToString();
                    var unidadeCodigo = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.UNIDADE_COD).Value.ToString();
                    var unidadeNome = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoRegras.UNIDADE_NOME).Value.ToString();

                    regrasImportacao.EmpresaCodigo = empresaCodigo;
                    regrasImportacao.EmpresaNome = empresaNome;
                    regrasImportacao.CargoCodigo = cargoCodigo;
                    regrasImportacao.CargoNome = cargoNome;
                    regrasImportacao.DepartamentoCodigo = departamentoCodigo;
                    regrasImportacao.DepartamentoNome = departamentoNome;
                    regrasImportacao.NivelCargoCodigo = nivelCargoCodigo;
                    regrasImportacao.NivelCargoNome = nivelCargoNome;
                    regrasImportacao.UnidadeCodigo = unidadeCodigo;
                    regrasImportacao.UnidadeNome = unidadeNome;

                    ValidacaoImportacaoPublicoAlvo validacaoRegras = new ValidacaoImportacaoPublicoAlvo(regrasImportacao);

                    // Row 1 is the header. It is validated against the RegrasImportacao type and
                    // never added to the result.
                    if (linhaAtual == 1)
                    {
                        if (!validacaoRegras.ValidarCabecalhoPlanilha(typeof(RegrasImportacao), out listaErros))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (validacaoRegras.LinhaEstaVazia(typeof(RegrasImportacao)))
                        {
                            break;
                        }

                        // Data rows are added without per-field validation.
                        listaDadosDaPlanilha.Add(regrasImportacao);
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

        /// <summary>
        /// Follows the same flow as ObterRegrasDoArquivo for the two-column user sheet. Each row's
        /// Conceito is set to 'Usuario'.
        /// </summary>
        public static List<UsuarioEspecificoImportacao> ObterUsuarioDoArquivo(string nomeArquivo, out List<ConceitoValidacaoImportacao> listaErros)
        {
            try
            {
                var workbook = new XLWorkbook(nomeArquivo ?? String.Empty);
                var workSheet = workbook.Worksheet(1);
                var linhaAtual = 1;

                listaErros = new List<ConceitoValidacaoImportacao>();

                List<UsuarioEspecificoImportacao> listaDadosDaPlanilha = new List<UsuarioEspecificoImportacao>();

                while (true)
                {
                    UsuarioEspecificoImportacao usuarioEspecificoImportacao = new UsuarioEspecificoImportacao();

                    usuarioEspecificoImportacao.Linha = linhaAtual;
                    usuarioEspecificoImportacao.Conceito = "Usuario";

                    var tipoDocumento = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoUsuariosEspeficos.TIPO_DOCUMENTO).Value.ToString();
                    var documento = workSheet.Cell(linhaAtual, (int)enumColunasImportacaoUsuariosEspeficos.DOCUMENTO).Value.ToString();

                    usuarioEspecificoImportacao.Documento = documento;
                    usuarioEspecificoImportacao.TipoDocumento = tipoDocumento.ToString();

                    ValidacaoImportacaoPublicoAlvo validacaoUsuario = new ValidacaoImportacaoPublicoAlvo(usuarioEspecificoImportacao);

                    if (linhaAtual == 1)
                    {
                        if (!validacaoUsuario.ValidarCabecalhoPlanilha(typeof(UsuarioEspecificoImportacao), out listaErros))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // The document type is converted only on data rows, so the header row
                        // keeps its raw text. A type that does not match, including a blank cell,
                        // is stored as 'Nenhum' rather than an empty string.
                        enumTipoDocumentoImportacao tipoDocumentoEnum;
                        Enum.TryParse(tipoDocumento, out tipoDocumentoEnum);

                        usuarioEspecificoImportacao.TipoDocumento = tipoDocumentoEnum.ToString();

                        // The empty-row test runs after that conversion, so it sees 'Nenhum' in
                        // place of a blank type.
                        if (validacaoUsuario.LinhaEstaVazia(typeof(UsuarioEspecificoImportacao)))
                        {
                            break;
                        }

                        // For CPF, the raw cell text is left-padded with zeros to 11 characters
                        // and punctuation is not removed, e.g. '123456789' becomes '00123456789'.
                        // Longer values are unchanged.
                        if (tipoDocumentoEnum == enumTipoDocumentoImportacao.Cpf)
                        {
                            usuarioEspecificoImportacao.Documento = documento.PadLeft(11, '0');
                        }

                        listaDadosDaPlanilha.Add(usuarioEspecificoImportacao);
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
    /// Holds one user row. TipoDocumento holds the enum name once the row is parsed, and Documento
    /// holds the cell text, zero-padded for CPF.
    /// </summary>
    public class UsuarioEspecificoImportacao : ConceitoImportacao
    {
        public string TipoDocumento { get; set; }

        public string Documento { get; set; }
    }

    /// <summary>
    /// Holds one rule row. Every field is the text of its cell, with no parsing or checks applied.
    /// </summary>
    public class RegrasImportacao : ConceitoImportacao
    {
        public string EmpresaCodigo { get; set; }

        public string EmpresaNome { get; set; }

        public string CargoCodigo { get; set; }

        public string CargoNome { get; set; }

        public string NivelCargoCodigo { get; set; }

        public string NivelCargoNome { get; set; }

        public string DepartamentoCodigo { get; set; }

        public string DepartamentoNome { get; set; }

        public string UnidadeCodigo { get; set; }

        public string UnidadeNome { get; set; }
    }
}
