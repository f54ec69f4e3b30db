/*
 * Validates single rows of an imported spreadsheet for two row shapes, RegrasImportacao and
 * UsuarioEspecificoImportacao. Each instance wraps one row: the constructor used copies that row
 * into a private validation object, and the other object stays null, so every later call must pass
 * or assume the matching Type. ValidarCabecalhoPlanilha compares a header row's cells to fixed
 * labels, VerificarItensObrigatorioUsuarioEspecifico reports blank document fields, and
 * LinhaEstaVazia decides whether a row holds no data by counting blank fields against the type's
 * property count. Errors come back as ConceitoValidacaoImportacao entries carrying the row's Linha
 * and localized texts read from LgGlobalizeValidationException instances that are never thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selsalio.Arquitetura.Exceptions.ValidationException;

namespace LgImportacao
{
    public class ValidacaoImportacaoPublicoAlvo
    {
        #region [ Variaveis ]

        /// <summary>
        /// Set only by the RegrasImportacao constructor; null on instances built from a
        /// UsuarioEspecificoImportacao.
        /// </summary>
        ValidacaoRegrasImportacao ObjetoRegrasValidacao { get; }
        /// <summary>
        /// Set only by the UsuarioEspecificoImportacao constructor, so the user-specific checks
        /// need an instance built that way.
        /// </summary>
        ValidacaoUsuarioEspecificoImportacao ObjetoUsuarioEspecificoValidacao { get; }

        #endregion

        #region [ Construtores ]

        /// <summary>
        /// A null row still yields a non-null validation object with default field values, so later
        /// checks see every field as blank or mismatched.
        /// </summary>
        public ValidacaoImportacaoPublicoAlvo(RegrasImportacao regrasImportado)
        {
            ObjetoRegrasValidacao = PreencherObjetoValidacaoRegrasImportacao(regrasImportado);
        }

        public ValidacaoImportacaoPublicoAlvo(UsuarioEspecificoImportacao usuarioEspecificoImportado)
        {
            ObjetoUsuarioEspecificoValidacao = PreencherObjetoValidacaoUsuarioEspecifico(usuarioEspecificoImportado);
        }

        #endregion

        #region [ Métodos Públicos ]

        /// <summary>
        /// Returns false with exactly one error when the header does not match, and true with an
        /// empty list otherwise; a Type other than the two import classes always passes.
        /// Comparisons use string.Equals, so case, accents and spacing must match exactly.
        /// </summary>
        public bool ValidarCabecalhoPlanilha(Type tipoImportacao, out List<ConceitoValidacaoImportacao> listaErros)
        {
            listaErros = new List<ConceitoValidacaoImportacao>();
            // Shared Mensagem text for both header errors; the exception is built only to read its
            // GlobalizedMessage.
            LgGlobalizeValidationException mensagemTemplateErro = new LgGlobalizeValidationException("templatePlanilhaInvalido", false, new string[] { string.Empty });

            if (tipoImportacao == typeof(RegrasImportacao))
            {
                // All ten cells must equal their labels; the first mismatch short-circuits the
                // rest, and a null cell fails because the literal's Equals returns false for null.
                if (!"Código da Empresa".Equals(ObjetoRegrasValidacao.EmpresaCodigo) || !"Nome da Empresa".Equals(ObjetoRegrasValidacao.EmpresaNome) ||
                    !"Código do Cargo".Equals(ObjetoRegrasValidacao.CargoCodigo) || !"Nome do Cargo".Equals(ObjetoRegrasValidacao.CargoNome) ||
                    !"Código do Departamento".Equals(ObjetoRegrasValidacao.DepartamentoCodigo) || !"Nome do Departamento".Equals(ObjetoRegrasValidacao.DepartamentoNome) ||
                    !"Código do Nível de Cargo".Equals(ObjetoRegrasValidacao.NivelCargoCodigo) || !"Nome do Nível de Cargo".Equals(ObjetoRegrasValidacao.NivelCargoNome) ||
                    !"Código da Unidade".Equals(ObjetoRegrasValidacao.UnidadeCodigo) || !"Nome da Unidade".Equals(ObjetoRegrasValidacao.UnidadeNome))
                {

                    LgGlobalizeValidationException mensagemErro = new LgGlobalizeValidationException("regrasCabecalho", false, new string[] { string.Empty });

                    ConceitoValidacaoImportacao err = new ConceitoValidacaoImportacao()
                    {
                        Linha = ObjetoRegrasValidacao.Linha,
                        Conceito = mensagemErro.GlobalizedMessage,
                        Mensagem = mensagemTemplateErro.GlobalizedMessage
                    };
                    listaErros.Add(err);

                    return false;
                }
            }
            else if (tipoImportacao == typeof(UsuarioEspecificoImportacao))
            {
                // TipoDocumento only has to contain the label, so extra text around it is
                // accepted, and a null cell counts as a mismatch through the ?? false; Documento
                // must match exactly.
                if (!(ObjetoUsuarioEspecificoValidacao.TipoDocumento?.Contains("TIPO DOCUMENTO *") ?? false) || !"DOCUMENTO *".Equals(ObjetoUsuarioEspecificoValidacao.Documento))
                {
                    LgGlobalizeValidationException mensagemErro = new LgGlobalizeValidationException("usuarioCabecalho", false, new string[] { string.Empty });

                    ConceitoValidacaoImportacao err = new ConceitoValidacaoImportacao()
                    {
                        Linha = ObjetoUsuarioEspecificoValidacao.Linha,
                        Conceito = mensagemErro.GlobalizedMessage,
                        Mensagem = mensagemTemplateErro.GlobalizedMessage
                    };
                    listaErros.Add(err);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requires an instance built from a UsuarioEspecificoImportacao. The two fields are
        /// checked independently, so the result holds zero, one or two errors, each tagged with the
        /// row's Linha; whitespace-only counts as missing, while the text "Nenhum" passes here
        /// though LinhaEstaVazia treats it as blank.
        /// </summary>
        public IEnumerable<ConceitoValidacaoImportacao> VerificarItensObrigatorioUsuarioEspecifico()
        {
            List<ConceitoValidacaoImportacao> listaErros = new List<ConceitoValidacaoImportacao>();
            LgGlobalizeValidationException mensagemErroObrigatorio = new LgGlobalizeValidationException("campoObrigatorio", false, new string[] { string.Empty });

            if (string.IsNullOrWhiteSpace(ObjetoUsuarioEspecificoValidacao.TipoDocumento))
            {
                LgGlobalizeValidationException mensagemErro = new LgGlobalizeValidationException("tipoDocumento", false, new string[] { string.Empty });

                ConceitoValidacaoImportacao err = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoUsuarioEspecificoValidacao.Linha,
                    Conceito = mensagemErro.GlobalizedMessage,
                    Mensagem = mensagemErroObrigatorio.GlobalizedMessage
                };
                listaErros.Add(err);
            }

            if (string.IsNullOrWhiteSpace(ObjetoUsuarioEspecificoValidacao.Documento))
            {
                LgGlobalizeValidationException mensagemErro = new LgGlobalizeValidationException("documento", false, new string[] { string.Empty });

                ConceitoValidacaoImportacao err = new ConceitoValidacaoImportacao()
                {
                    Linha = ObjetoUsuarioEspecificoValidacao.Linha,
                    Conceito = mensagemErro.GlobalizedMessage,
                    Mensagem = mensagemErroObrigatorio.GlobalizedMessage
                };
                listaErros.Add(err);
            }

            return listaErros;
        }

        /// <summary>
        /// A row counts as empty when the number of blank checked fields plus 2 equals the number
        /// of public and non-public instance properties reflection finds on tipoImportacao itself,
        /// not on the inner validation classes.
        /// </summary>
        public bool LinhaEstaVazia(Type tipoImportacao)
        {
            // Starts at 2 so the total can reach the property count when every checked field is
            // blank. Example: for UsuarioEspecificoImportacao with both fields blank the counter
            // reaches 4, and the result is true only if that type reports exactly 4 properties;
            // with one field blank it reaches 3 and the result is false.
            int contador = 2;
            PropertyInfo[] propriedades = tipoImportacao.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            // Ten fields are checked here, so an all-blank row brings the counter to 12.
            if (tipoImportacao == typeof(RegrasImportacao))
            {
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.EmpresaCodigo))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.EmpresaNome))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.CargoCodigo))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.CargoNome))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.DepartamentoCodigo))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.DepartamentoNome))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.NivelCargoCodigo))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.NivelCargoNome))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.UnidadeCodigo))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoRegrasValidacao.UnidadeNome))
                {
                    contador++;
                }
            }
            else if (tipoImportacao == typeof(UsuarioEspecificoImportacao))
            {
                // The literal "Nenhum", compared case-sensitively, counts as blank just like null
                // or whitespace.
                if (string.IsNullOrWhiteSpace(ObjetoUsuarioEspecificoValidacao.TipoDocumento) || ObjetoUsuarioEspecificoValidacao.TipoDocumento.Equals("Nenhum"))
                {
                    contador++;
                }
                if (string.IsNullOrWhiteSpace(ObjetoUsuarioEspecificoValidacao.Documento))
                {
                    contador++;
                }
            }

            // For a Type other than the two import classes the counter stays at 2, so such a row
            // is judged empty only if that type has exactly 2 properties.
            if (propriedades.Length == contador)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region [ Métodos Privados ]

        /// <summary>
        /// Copies the row field by field into the validation shape; a null row returns an object
        /// with default values instead of null, so the checks never meet a null object from this
        /// path.
        /// </summary>
        ValidacaoRegrasImportacao PreencherObjetoValidacaoRegrasImportacao(RegrasImportacao regrasImportado)
        {
            ValidacaoRegrasImportacao vRegrasImportacao = new ValidacaoRegrasImportacao();

            if (regrasImportado != null)
            {
                vRegrasImportacao.Linha = regrasImportado.Linha;
                vRegrasImportacao.Conceito = regrasImportado.Conceito;
                vRegrasImportacao.CargoNome = regrasImportado.CargoNome;
                vRegrasImportacao.CargoCodigo = regrasImportado.CargoCodigo;
                vRegrasImportacao.EmpresaNome = regrasImportado.EmpresaNome;
                vRegrasImportacao.EmpresaCodigo = regrasImportado.EmpresaCodigo;
                vRegrasImportacao.DepartamentoCodigo = regrasImportado.DepartamentoCodigo;
                vRegrasImportacao.DepartamentoNome = regrasImportado.DepartamentoNome;
                vRegrasImportacao.NivelCargoCodigo = regrasImportado.NivelCargoCodigo;
                vRegrasImportacao.NivelCargoNome = regrasImportado.NivelCargoNome;
                vRegrasImportacao.UnidadeCodigo = regrasImportado.UnidadeCodigo;
                vRegrasImportacao.UnidadeNome = regrasImportado.UnidadeNome;
            }

            return vRegrasImportacao;
        }

        /// <summary>
        /// Same copy as for the rules row, limited to Linha, Conceito and the two document fields;
        /// null input gives an all-default object.
        /// </summary>
        ValidacaoUsuarioEspecificoImportacao PreencherObjetoValidacaoUsuarioEspecifico(UsuarioEspecificoImportacao usuarioEspecificoImportado)
        {
            ValidacaoUsuarioEspecificoImportacao vUsuarioEspecificoImportacao = new ValidacaoUsuarioEspecificoImportacao();

            if (usuarioEspecificoImportado != null)
            {
                vUsuarioEspecificoImportacao.Linha = usuarioEspecificoImportado.Linha;
                vUsuarioEspecificoImportacao.Conceito = usuarioEspecificoImportado.Conceito;
                vUsuarioEspecificoImportacao.TipoDocumento = usuarioEspecificoImportado.TipoDocumento;
                vUsuarioEspecificoImportacao.Documento = usuarioEspecificoImportado.Documento;
            }

            return vUsuarioEspecificoImportacao;
        }
        #endregion

        #region [ Classes Internas ]

        /// <summary>
        /// Mirrors the ten code and name cells of a rules row; Linha and Conceito come from
        /// ConceitoImportacao, as the copy above shows.
        /// </summary>
        internal class ValidacaoRegrasImportacao : ConceitoImportacao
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

        /// <summary>
        /// Holds only the two document cells used by the header, mandatory-field and empty-row
        /// checks.
        /// </summary>
        internal class ValidacaoUsuarioEspecificoImportacao : ConceitoImportacao
        {
            public string TipoDocumento { get; set; }
            public string Documento { get; set; }
        }
        #endregion
    }
}
