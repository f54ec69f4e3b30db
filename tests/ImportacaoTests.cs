/*
 * Builds .xlsx sheets in memory with ClosedXML, posts them to the import actions through Programa,
 * and then fetches the import log with the guid returned by the action. Each test checks the
 * success flag, the log text and the rows left in the database. Pessoa and PublicoAlvo insert
 * their fixtures with plain SQL and return the new ids. The two publico-alvo tests call
 * RotinasDeTeste.Inicie before taking a token; the other two do not.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using ClosedXML.Excel;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// As importações de planilha (regras e pessoas de um público-alvo, treinamentos,
    /// responsáveis de curso): o envio, as linhas gravadas e o log que DownloadLog devolve.
    /// </summary>
    public class ImportacaoTests
    {
        /// <summary>
        /// The document type written in the sheets, and also the DocumentoTipo that Pessoa stores.
        /// </summary>
        private const string Cpf = "Cpf";

        /// <summary>
        /// Returns the first value of the query, read as T.
        /// </summary>
        internal static T Valor<T>(string sql, object parametros = null) => Programa.Valor<T>(sql, parametros);

        /// <summary>
        /// The name doubles as the Login. matricula is optional and may be null. last_insert_rowid
        /// returns the id of the Usuario row that was just inserted.
        /// </summary>
        internal static int Pessoa(string nome, string documento, string matricula = null) =>
            Valor<int>("INSERT INTO Usuario (Nome, Login, Matricula, Documento, DocumentoTipo, Status) VALUES (@nome, @nome, @matricula, @documento, 'Cpf', 'Ativo'); SELECT last_insert_rowid()",
                new { nome, documento, matricula });

        /// <summary>Uma planilha .xlsx com as linhas dadas (células nulas ficam vazias), como texto.</summary>
        internal static ArquivoDeTeste Planilha(string nome, params object[][] linhas)
        {
            // The workbook and the stream are both disposed on return; the bytes survive because
            // ToArray copies them first.
            using (var livro = new XLWorkbook())
            using (var memoria = new MemoryStream())
            {
                var folha = livro.Worksheets.Add("Planilha1");
                // ClosedXML counts rows and columns from 1, hence l + 1 and c + 1. A null entry
                // leaves its cell blank. Every other value is written as text through ToString, so
                // the int course id in the responsáveis test is stored as a text cell.
                for (var l = 0; l < linhas.Length; l++)
                    for (var c = 0; c < linhas[l].Length; c++)
                        if (linhas[l][c] != null)
                            folha.Cell(l + 1, c + 1).SetValue(linhas[l][c].ToString()).SetDataType(XLDataType.Text);
                livro.SaveAs(memoria);
                return new ArquivoDeTeste(nome, memoria.ToArray());
            }
        }

        /// <summary>Envia a planilha; devolve o sucesso que a ação responde e o log baixado com a chave dela.</summary>
        internal static (bool sucesso, string log) Importe(string controlador, string acao, string token, string campo, ArquivoDeTeste planilha, string chaveSucesso, string chaveLog, params string[] formulario)
        {
            // When planilha is null, no file is sent at all; that is how the missing-file case is
            // built. Otherwise the file goes under the field name campo.
            var resposta = Programa.Chame(controlador, acao, token, Programa.Formulario(formulario), arquivos: planilha == null ? null : new[] { (campo, (HttpPostedFileBase)planilha) }).Json;
            // The log is fetched with GET, using the guid read from chaveLog. That key differs by
            // controller: FileGuid, log or Log. tipoImportacao is always sent as "Regra", whatever
            // the controller.
            var log = Programa.Chame(controlador, "DownloadLog", token, Programa.Formulario("fileGuid", (string)resposta[chaveLog], "tipoImportacao", "Regra"), metodo: "GET");
            // The body is read as UTF-8 from the response output stream, which this cast expects
            // to be a MemoryStream.
            return ((bool)resposta[chaveSucesso], Encoding.UTF8.GetString(((MemoryStream)log.Contexto.Response.OutputStream).ToArray()));
        }

        /// <summary>
        /// The labels sit in every other column, with a blank column between each pair. Index 0 is
        /// the company code, 2 the company name, 6 the job-title name and 14 the department name. A
        /// data row such as { null ×6, "Analista" } therefore fills only Nome do Cargo.
        /// </summary>
        private static readonly object[] CabecalhoDeRegras = { "Código da Empresa", null, "Nome da Empresa", null, "Código do Cargo", null, "Nome do Cargo", null,
            "Código do Nível de Cargo", null, "Nome do Nível de Cargo", null, "Código do Departamento", null, "Nome do Departamento", null, "Código da Unidade", null, "Nome da Unidade" };

        /// <summary>
        /// In the second statement, last_insert_rowid is the new PublicoAlvo id. By the final
        /// SELECT it points to the translation row, so IdPublicoAlvo is read back through that row.
        /// </summary>
        private static int PublicoAlvo(string nome) =>
            Valor<int>("INSERT INTO PublicoAlvo (IdentificadorCliente, Ativo, Visivel) VALUES (@nome, 1, 1);" +
                "INSERT INTO PublicoAlvoTraducao (IdPublicoAlvo, IdIdioma, Nome) VALUES (last_insert_rowid(), 1, @nome); SELECT IdPublicoAlvo FROM PublicoAlvoTraducao WHERE Id = last_insert_rowid()", new { nome });

        [Fact]
        public void RegrasEPessoasDaPlanilhaEntramNoPublicoAlvo()
        {
            RotinasDeTeste.Inicie();
            var token = Programa.Token();
            var publico = PublicoAlvo("PA importado");
            // A regra já gravada guarda as suas quatro marcas; só as linhas da planilha entram.
            Programa.Execute("INSERT INTO Departamento (Id, Hierarquia) VALUES (7801, '/7801/'); INSERT INTO RegraDePublicoAlvo (PublicoAlvoId, Linha, Tipo, TipoDeValor, Valor, Mandatorio, InscricaoAutomatica, ConsiderarHierarquia, SeguirVisibilidade) VALUES (@publico, 1, 4, 4, '7801', 1, 1, 1, 1)", new { publico });
            var ana = Pessoa("Ana Planilha", "41144477735");
            var bruno = Pessoa("Bruno Planilha", "42233344405");

            // The first data row fills only the job-title name. The second fills the company name
            // and the department name.
            var regras = Importe("PublicoAlvo", "ImportarRegras", token, "SpreadsheetConfig", Planilha("regras.xlsx", CabecalhoDeRegras,
                new object[] { null, null, null, null, null, null, "Analista" },
                new object[] { null, null, "Acme", null, null, null, null, null, null, null, null, null, null, null, "Vendas" }), "Success", "FileGuid", "IdPublicoAlvo", publico.ToString());
            Assert.True(regras.sucesso, regras.log);
            Assert.Equal("Regras importadas com sucesso.", regras.log.Trim());
            // Ordering by Linha and then Tipo is expected to put the existing 7801 first, followed
            // by the three imported values.
            Assert.Equal("7801,Analista,Acme,Vendas", Valor<string>("SELECT group_concat(Valor) FROM (SELECT Valor FROM RegraDePublicoAlvo WHERE PublicoAlvoId = @publico ORDER BY Linha, Tipo)", new { publico }));

            // A terceira pessoa não tem documento: o log nomeia a sua linha; as outras entram.
            var pessoas = Importe("PublicoAlvo", "ImportarUsuarios", token, "SpreadsheetExcecoes", Planilha("pessoas.xlsx",
                new object[] { "TIPO DOCUMENTO *", "DOCUMENTO *" }, new object[] { Cpf, "41144477735" }, new object[] { Cpf, "42233344405" }, new object[] { Cpf }),
                "Success", "FileGuid", "IdPublicoAlvo", publico.ToString());
            // The flag is false even though Ana and Bruno were added.
            Assert.False(pessoas.sucesso);
            Assert.StartsWith("Linha: 4 Conceito: Usuario Mensagem: Usuário não encontrado", pessoas.log);
            Assert.Equal(2, Valor<int>("SELECT COUNT(*) FROM UsuarioPublicoAlvo WHERE IdPublicoAlvo = @publico AND DataFinal IS NULL AND IdUsuario IN (@ana, @bruno)", new { publico, ana, bruno }));
            Assert.Equal(6, Valor<int>("SELECT COUNT(*) FROM RegraDePublicoAlvo WHERE PublicoAlvoId = @publico", new { publico }));
            // Joining the four flags yields "1111" only if every flag of the existing rule is
            // still 1 after both imports.
            Assert.Equal("1111", Valor<string>("SELECT Mandatorio || InscricaoAutomatica || ConsiderarHierarquia || SeguirVisibilidade FROM RegraDePublicoAlvo WHERE PublicoAlvoId = @publico AND Valor = '7801'", new { publico }));
        }

        [Fact]
        public void PlanilhaDePublicoAlvoRecusadaPeloCabecalhoPelaReferenciaOuPelaFalta()
        {
            RotinasDeTeste.Inicie();
            var token = Programa.Token();
            // Kept as a string because it goes into both form fields and SQL text.
            var publico = PublicoAlvo("PA recusas").ToString();
            // ToArray copies the array, so the shared static header is left untouched. Index 6 is
            // Nome do Cargo, changed here to "Cargo".
            var cabecalhoErrado = CabecalhoDeRegras.ToArray();
            cabecalhoErrado[6] = "Cargo";

            var regras = Importe("PublicoAlvo", "ImportarRegras", token, "SpreadsheetConfig", Planilha("r.xlsx", cabecalhoErrado, new object[] { "1" }), "Success", "FileGuid", "IdPublicoAlvo", publico);
            Assert.Equal((false, "Linha: 1 Conceito: Cabeçalho da planilha de regras Mensagem: O modelo da planilha é inválido."), (regras.sucesso, regras.log.Trim()));
            // "TIPO" stands where the header expects "TIPO DOCUMENTO *".
            var pessoas = Importe("PublicoAlvo", "ImportarUsuarios", token, "SpreadsheetExcecoes", Planilha("u.xlsx", new object[] { "TIPO", "DOCUMENTO *" }), "Success", "FileGuid", "IdPublicoAlvo", publico);
            Assert.Contains("Cabeçalho da planilha de usuários", pessoas.log);

            // Um código que não é de empresa alguma recusa a planilha inteira, dizendo qual.
            var referencia = Importe("PublicoAlvo", "ImportarRegras", token, "SpreadsheetConfig", Planilha("r.xlsx", CabecalhoDeRegras, new object[] { "987654" }, new object[] { null, null, "Acme" }), "Success", "FileGuid", "IdPublicoAlvo", publico);
            // The Conceito field is empty, hence the two spaces, and "regra 1" names the first
            // data row.
            Assert.Equal("Linha: 1 Conceito:  Mensagem: Recurso não encontrado: Empresa 987654 (regra 1).", referencia.log.Trim());
            // No rule from the refused sheet is written, including the valid "Acme" row.
            Assert.Equal(0, Valor<int>("SELECT COUNT(*) FROM RegraDePublicoAlvo WHERE PublicoAlvoId = " + publico));

            var semArquivo = Importe("PublicoAlvo", "ImportarRegras", token, null, null, "Success", "FileGuid", "IdPublicoAlvo", publico);
            Assert.Equal((false, "Linha: 1 Conceito:  Mensagem: Planilha não encontrada ou danificada."), (semArquivo.sucesso, semArquivo.log.Trim()));
        }

        [Fact]
        public void TreinamentosDaPlanilhaViramOfertasComParticipantes()
        {
            var token = Programa.Token();
            Pessoa("Carla Treino", "43144477735");
            Pessoa("Davi Treino", "44233344405");
            // Builds a 17-column row. Index 1 is the title, 2 the supplier, 5 the hours, 7 the
            // type, 9 and 10 the start and end dates, and 12 and 13 the document type and number.
            object[] Linha(string titulo, string fornecedor, string documento) =>
                new object[] { "Empresa", titulo, fornecedor, null, "Tecnica", "10:30", "Instrutor Imp", "Online", "Basico", "01/03/2026", "15/03/2026", null, Cpf, documento, "Aprovado", "9", "true" };
            // Uma data que não se lê vai para o log, e as outras linhas entram.
            var dataRuim = Linha("PPT Imp", "Escola Imp", "44233344405");
            // Index 9, the start date, gets text that is not a date.
            dataRuim[9] = "logo";
            var planilha = Planilha("treinos.xlsx", new object[] { "TIPO", "TITULO" }, new object[] { "*" },
                Linha("Excel Imp", "Escola Imp", "431.444.777-35"), Linha("Word Imp", "Escola Imp", "44233344405"), Linha(null, "Escola Imp", "44233344405"), dataRuim);

            // Both runs must give the same log. Single on the distinct ids then shows that the
            // second run did not add a second oferta.
            for (var vez = 0; vez < 2; vez++)
            {
                var importacao = Importe("CursoExtracurricularEspecifico", "ImportarTreinamentos", token, "SpreadsheetCursos", planilha, "success", "log");
                Assert.Equal((false, "Linha: 5 Conceito: Titulo Mensagem: Campo obrigatório" + System.Environment.NewLine + "Linha: 6 Conceito: Data de Início Mensagem: Data inválida"), (importacao.sucesso, importacao.log.Trim()));

                // A primeira vez cria as ofertas; importar de novo edita a do mesmo nome, fornecedor e carga horária.
                foreach (var (curso, pessoa) in new[] { ("Excel Imp", "Carla Treino"), ("Word Imp", "Davi Treino") })
                {
                    // The listing can return several rows for one oferta, hence the Distinct on
                    // Id.
                    var ofertas = Programa.Chame("CursoExtracurricularEspecifico", "Listagem", token, Programa.Formulario("parametros", "termo=" + curso + "(&)fornecedor=Escola Imp")).Json["dados"];
                    var oferta = (int)ofertas.Select(o => o["Id"]).Distinct().Single();
                    var participantes = Programa.Chame("CursoExtracurricularEspecifico", "ListagemParticipantes", token, Programa.Formulario("idCursoExtracurricularEspecifico", oferta.ToString())).Json["dados"];
                    Assert.Equal(pessoa, (string)participantes.Single()["nome"]);
                    // "01/03/2026" is expected to be read day first, as 1 March 2026.
                    Assert.Equal(("10:30", new System.DateTime(2026, 3, 1)), ((string)participantes.Single()["carga_horaria"], (System.DateTime)participantes.Single()["data_inicio"]));
                    var consulta = Programa.Chame("CursoExtracurricularEspecifico", "Consulta", token, Programa.Formulario("id", oferta.ToString())).Json;
                    // An imported oferta comes back locked against user edits, and its type is
                    // taken from column 7.
                    Assert.Equal((true, "Online"), ((bool)consulta["nao_permitir_usuario_alterar"], (string)consulta["tipo"]));
                }
            }
        }

        [Fact]
        public void ResponsaveisDaPlanilhaEntramNosCursos()
        {
            var token = Programa.Token();
            // The matrícula is what the sheet uses to find the person.
            var eva = Pessoa("Eva Responsavel", "45144477735", "MRESP1");
            var ivo = Pessoa("Ivo Responsavel", "46233344405", "MRESP2");
            var curso = Valor<int>("INSERT INTO Curso (Status) VALUES ('Ativo'); SELECT last_insert_rowid()");
            var planilha = Planilha("resp.xlsx", new object[] { "MATRICULA", "CURSO" }, new object[] { "MRESP1", curso }, new object[] { "MRESP2", curso }, new object[] { null, curso });

            for (var vez = 0; vez < 2; vez++)
            {
                var importacao = Importe("ResponsavelCurso", "ImportarResponsaveis", token, "SpreadsheetResponsaveis", planilha, "Sucesso", "Log");
                Assert.Equal((false, "Linha: 4 Conceito: Matrícula Mensagem: Campo obrigatório"), (importacao.sucesso, importacao.log.Trim()));
            }

            // Na segunda vez, quem já é responsável não ganha outro papel nem outro vínculo.
            Assert.Equal($"{eva},{ivo}", Valor<string>("SELECT group_concat(IdUsuario) FROM (SELECT R.IdUsuario FROM CursoResponsavelCurso C JOIN ResponsavelCurso R ON R.IdPapel = C.IdResponsavelCurso WHERE C.IdCurso = @curso ORDER BY R.IdUsuario)", new { curso }));
            // Exactly one ResponsavelCurso role per person.
            Assert.Equal(2, Valor<int>("SELECT COUNT(*) FROM ResponsavelCurso WHERE IdUsuario IN (@eva, @ivo)", new { eva, ivo }));
        }
    }
}
