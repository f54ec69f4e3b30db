/*
 * Integration tests that drive the Operacoes, Email, RotinaNoturna,
 * RotinasParametrosDeExecucaoOperacao, UsuarioPublicoAlvo and Arquivo endpoints through Programa
 * and check what they return or leave in the database. Shared seed rows come from Prepare, which
 * runs its inserts at most once because of a static flag. The Execute helper calls Prepare before
 * each Operacoes/Execute call. Membros, Consulte and the local helpers inside tests read results
 * back. ExecuteGeralRecalculaOsPublicosComRegras changes a user's position and then restores it,
 * so the seeded memberships hold for the other tests. The email and image tests write real files
 * under the application base directory and compare them byte for byte with what the endpoints
 * serve.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// Issues 17 e 18: o retorno da Rotinas (Operacoes/Execute), os monitores das rotinas, os
    /// modelos e filas de e-mail e as imagens.
    /// </summary>
    public class RotinasEEmailTests
    {
        /// <summary>
        /// Set to true before the seed SQL runs, so later calls to Prepare never insert the same
        /// ids a second time.
        /// </summary>
        private static bool preparado;

        /// <summary>
        /// Duas pessoas (17001 na empresa 17001, 17002 na 17002) e dois públicos com regra de empresa.
        /// </summary>
        private static void Prepare()
        {
            if (preparado)
                return;
            preparado = true;
            Programa.Execute(@"
INSERT INTO Empresa (Id, Status) VALUES (17001, 'Ativa'), (17002, 'Ativa');
INSERT INTO T_EmpresaTraducao VALUES (17001, 1, 'Acme 17'), (17002, 1, 'Beta 17');
INSERT INTO Cargo (Id, IdEmpresa) VALUES (17001, 17001); INSERT INTO T_CargoTraducao VALUES (17001, 1, 'Cargo 17');
INSERT INTO Departamento (Id, IdEmpresa) VALUES (17001, 17001); INSERT INTO T_DepartamentoTraducao VALUES (17001, 1, 'Depto 17');
INSERT INTO Posicao (Id, IdEmpresa, IdDepartamento, IdCargo) VALUES (17001, 17001, 17001, 17001), (17002, 17002, 17001, 17001);
INSERT INTO Usuario (IdPessoa, IdPosicao, Nome, Login, Status) VALUES (17001, 17001, 'Dora Rotinas17', 'dora.r17', 'Ativo'), (17002, 17002, 'Edu Rotinas17', 'edu.r17', 'Ativo');
INSERT INTO PublicoAlvo (Id, Hierarquia, Ativo, Visivel, PossuiRegras, Tipo) VALUES (17001, '/17001/', 1, 1, 1, 1), (17002, '/17002/', 1, 1, 1, 1);
INSERT INTO PublicoAlvoTraducao (IdPublicoAlvo, IdIdioma, Nome) VALUES (17001, 1, 'PA Acme 17'), (17002, 1, 'PA Beta 17');
INSERT INTO RegraDePublicoAlvo (PublicoAlvoId, Linha, Tipo, TipoDeValor, Valor) VALUES (17001, 1, 2, 4, '17001'), (17002, 1, 2, 4, '17002');");
        }

        /// <summary>
        /// Posts the form built from alternating name/value pairs to Operacoes/Execute without a
        /// token, after making sure the seed rows exist.
        /// </summary>
        private static Resposta Execute(params string[] campos)
        {
            Prepare();
            return Programa.Chame("Operacoes", "Execute", form: Programa.Formulario(campos));
        }

        private static int[] Membros(int idPublicoAlvo)
        {
            // Lists the members of the audience. The ids are sorted ascending so that assertions
            // compare sets and do not depend on the order the endpoint returns.
            var resposta = Programa.Chame("UsuarioPublicoAlvo", "ListagemUsuarios", Programa.Token(), Programa.Formulario("idPublicoAlvo", idPublicoAlvo.ToString()));
            return resposta.Json["dados"].Select(m => (int)m["Id"]).OrderBy(id => id).ToArray();
        }

        private static T[] Consulte<T>(string sql)
        {
            // The rows are materialised with ToArray inside the using block, so the caller gets
            // them before the connection is disposed.
            using (var conexao = selsalio.infraestrutura.Persistencia.EF.BancoDeDados.AbrirConexao())
                return Dapper.SqlMapper.Query<T>(conexao, sql).ToArray();
        }

        [Fact]
        public void ExecuteGeralRecalculaOsPublicosComRegras()
        {
            // Operation 2 recalculates every rule-based audience. Each seeded person lands only in
            // the audience whose rule value matches their position's company.
            Assert.Equal(200, Execute("TipoDeOperacao", "2").Status);
            Assert.Equal(new[] { 17001 }, Membros(17001));
            Assert.Equal(new[] { 17002 }, Membros(17002));

            // Moving person 17001 to position 17002 (company 17002) must move them to audience
            // 17002 when the general run is requested by name.
            Programa.Execute("UPDATE Usuario SET IdPosicao = 17002 WHERE IdPessoa = 17001");
            Assert.Equal(200, Execute("TipoDeOperacao", "ChamadaDeExecucaoGeral").Status);
            Assert.Empty(Membros(17001));
            Assert.Equal(new[] { 17001, 17002 }, Membros(17002));
            // Restores the seeded position, so later tests again see 17001 in company 17001.
            Programa.Execute("UPDATE Usuario SET IdPosicao = 17001 WHERE IdPessoa = 17001");
        }

        [Fact]
        public void ComunicadosDaTrilhaRegistramQuemEntrouOuSaiuNaJanela()
        {
            Prepare();
            // Keeps only the notices for the given trail and formats each as "user type". The list
            // is sorted so it can be compared with a fixed expected array.
            string[] Comunicados(int trilha) => Programa.Chame("Email", "ComunicadosTrilha", Programa.Token()).Json["dados"].Where(c => (int)c["trilha_id"] == trilha)
                .Select(c => $"{c["usuario_id"]} {c["tipo_comunicado"]}").OrderBy(c => c).ToArray();

            // Quem o seletor inclui de uma vez entra no mesmo instante: todos têm o comunicado.
            Programa.Execute(@"INSERT INTO PublicoAlvo (Id, Hierarquia, Ativo, Visivel, PossuiRegras, Tipo, TipoDeConteudo, ConteudoId) VALUES (17005, '/17005/', 1, 1, 1, 1, 14, 17005);
INSERT INTO PublicoAlvoTraducao (IdPublicoAlvo, IdIdioma, Nome) VALUES (17005, 1, 'PA Trilha 17');
INSERT INTO RegraDePublicoAlvo (PublicoAlvoId, Linha, Tipo, TipoDeValor, Valor) VALUES (17005, 1, 4, 4, '17001')");
            // The general run fills audience 17005 first. Operation 6 on content 14/17005 then
            // records an inclusion notice for each member, both of whom entered at the same
            // moment.
            Assert.Equal(200, Execute("TipoDeOperacao", "2").Status);
            Assert.Equal(200, Execute("TipoDeOperacao", "6", "TipoDeConteudo", "14", "IdDoConteudo", "17005", "Observacao", "17005").Status);
            Assert.Equal(new[] { "17001 ComunicadoEnrolamentoTrilhaIncluido", "17002 ComunicadoEnrolamentoTrilhaIncluido" }, Comunicados(17005));

            // Current time as a database literal. Person 17001 starts now and person 1 ends now,
            // so both changes fall inside the window. Person 17002 started long before the window
            // and already has a notice row, and the test expects no new notice for them.
            var agora = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Programa.Execute($@"INSERT INTO PublicoAlvo (Id, Hierarquia, Tipo, TipoDeConteudo, ConteudoId) VALUES (17003, '/17003/', 1, 14, 17003);
INSERT INTO UsuarioPublicoAlvo (IdUsuario, IdPublicoAlvo, DataInicial, DataFinal) VALUES
    (17001, 17003, '{agora}', NULL), (17002, 17003, '2020-01-01', NULL), (1, 17003, '2020-01-01', '{agora}');
INSERT INTO RegistroComunicadoTrilha (IdUsuario, IdTrilha, TipoComunicado, EnviadoEm) VALUES (17002, 17003, 'Enviado', '2026-01-01')");

            // The post-edit run for trail 17003 is expected to produce exactly one removal (person
            // 1) and one inclusion (person 17001).
            Assert.Equal(200, Execute("TipoDeOperacao", "6", "TipoDeConteudo", "14", "IdDoConteudo", "17003", "Observacao", "17003").Status);

            Assert.Equal(new[] { "1 ComunicadoEnrolamentoTrilhaRemovido", "17001 ComunicadoEnrolamentoTrilhaIncluido" }, Comunicados(17003));
        }

        [Fact]
        public void InscricaoAutomaticaInscreveOPublicoNaTrilha()
        {
            Prepare();
            // Both people belong to audience 17004, which is tied to trail 17004. Person 17002 is
            // already enrolled in the trail by hand.
            Programa.Execute(@"INSERT INTO Trilha (Id, Status) VALUES (17004, 'Ativo');
INSERT INTO PublicoAlvo (Id, Hierarquia, Visivel, PossuiRegras, Tipo, TipoDeConteudo, ConteudoId) VALUES (17004, '/17004/', 1, 1, 4, 14, 17004);
INSERT INTO UsuarioPublicoAlvo (IdUsuario, IdPublicoAlvo) VALUES (17001, 17004), (17002, 17004);
INSERT INTO UsuariosTrilha (IdUsuario, IdTrilha, Ativo) VALUES (17002, 17004, 1)");

            Assert.Equal(200, Execute("TipoDeOperacao", "3").Status);

            // Concatenating in SQL turns each row into one string. The test expects 17001 to be
            // linked automatically (1), while 17002's manual enrolment keeps 0.
            Assert.Equal(new[] { "17001 1", "17002 0" }, Consulte<string>("SELECT IdUsuario || ' ' || VinculadoAutomaticamente FROM UsuariosTrilha WHERE IdTrilha = 17004 ORDER BY IdUsuario"));
        }

        [Fact]
        public void TipoDesconhecidoRespondeOErro()
        {
            // An operation type that is not known is expected to answer 500 and put the message in
            // the Item2 field of the JSON body.
            var resposta = Execute("TipoDeOperacao", "55");

            Assert.Equal(500, resposta.Status);
            Assert.Equal("Recurso não encontrado 55", (string)resposta.Json["Item2"]);
        }

        [Fact]
        public void TarefasEMonitoresListamAsLinhasPorTermo()
        {
            // Queue rows in the states Aguardando and Falha, plus one successful and one failed
            // run log, all with ids or names that are unique to this test.
            Programa.Execute(@"INSERT INTO RotinasParametrosDeExecucaoOperacao (Id, TipoDeOperacao, TipoDeConteudo, IdDoConteudo, Estado) VALUES
    (17001, 0, 14, 17901, 'Aguardando'), (17002, 2, 0, 17902, 'Falha');
INSERT INTO RegistroExecucaoRotinas (NomeRotina, ExecutouSemErros) VALUES ('RotinaW17Alfa', 1), ('RotinaW17Beta', 0)");
            // O retorno da sonda de RotinasEstaExecutando não toca tarefa alguma.
            Execute("TipoDeOperacao", "0", "IdDoConteudo", int.MinValue.ToString(), "LimiteDeTentativas", "1");

            // Asks for up to 1000 items so paging cannot hide the seeded rows. Only ids
            // 17001–17002 are kept, so rows from other tests are ignored.
            int[] Tarefas(params string[] filtro) => Programa.Chame("Operacoes", "ListagemTarefas", form: Programa.Formulario(filtro.Concat(new[] { "itemsPerPage", "1000" }).ToArray()))
                .Json["dados"].Select(t => (int)t["Id"]).Where(id => id >= 17001 && id <= 17002).ToArray();
            Assert.Equal(new[] { 17001 }, Tarefas("tipoOperacao", "0", "tipoConteudo", "14"));
            // The expected results make estadoOperacao 3 select the Falha row and estadoOperacao 1
            // select the Aguardando row.
            Assert.Equal(new[] { 17002 }, Tarefas("estadoOperacao", "3"));
            Assert.Equal(new[] { 17001 }, Tarefas("estadoOperacao", "1"));

            // The lower-case term "w17alfa" is expected to match "RotinaW17Alfa", so the search
            // ignores case.
            var rotinas = Programa.Chame("RotinaNoturna", "Listagem", form: Programa.Formulario("_termo", "w17alfa")).Json["dados"];
            Assert.Equal("RotinaW17Alfa", (string)rotinas.Single()["NomeRotina"]);
            var fila = Programa.Chame("RotinasParametrosDeExecucaoOperacao", "Listagem", form: Programa.Formulario("_termo", "17901")).Json["dados"];
            // Searching by content id 17901 finds queue row 17001. Its numeric operation and
            // content types come back as names.
            Assert.Equal("ProcessamentoDePublicoAlvoPosEdicaoDeConteudo Trilhas", $"{fila.Single()["TipoOperacao"]} {fila.Single()["TipoConteudo"]}");
        }

        [Fact]
        public void TemplateDeEmailZipaOsArquivosEOsConteudos()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // One template folder is created under an area ("Email18") and one at portal level.
            // Both use the same email/lgdemo subpath.
            var area = Directory.CreateDirectory(Path.Combine(baseDir, "Areas", "Email18", "Arquivos", "email", "lgdemo")).FullName;
            var portal = Directory.CreateDirectory(Path.Combine(baseDir, "Arquivos", "email", "lgdemo")).FullName;
            File.WriteAllText(Path.Combine(area, "boasvindas18.html"), "area {corpo}");
            File.WriteAllText(Path.Combine(portal, "aviso18.htm"), "portal {corpo}");
            // A .txt file in the portal folder is expected to be left out of the zip. Only the
            // .html and .htm templates are included.
            File.WriteAllText(Path.Combine(portal, "notas18.txt"), "fora");
            Programa.Execute("INSERT INTO ConteudoEmail (Id, Nome, Conteudo) VALUES (18001, 'Email18A', '<p>A</p>'), (18002, 'Email18B', '<p>B</p>')");

            var resposta = Programa.Chame("Email", "TemplateDeEmail", Programa.Token(), metodo: "GET");

            Assert.Equal(200, resposta.Status);
            Assert.Equal("application/zip", resposta.Contexto.Response.ContentType);
            // ToArray copies all of the response buffer, so the archive reads from a new stream
            // positioned at the start.
            using (var zip = new ZipArchive(new MemoryStream(((MemoryStream)resposta.Contexto.Response.OutputStream).ToArray())))
            {
                string Texto(string nome) => new StreamReader(zip.GetEntry(nome).Open(), Encoding.UTF8).ReadToEnd();
                // Database contents are wrapped in html/body tags and named "{Id}_BD{Nome}.html".
                // File templates keep their extension and get ".html" appended, with the area name
                // or "portal" as prefix.
                Assert.Equal("<html><body><p>A</p></body></html>", Texto("18001_BDEmail18A.html"));
                Assert.Equal("<html><body><p>B</p></body></html>", Texto("18002_BDEmail18B.html"));
                Assert.Equal("area {corpo}", Texto("Email18_boasvindas18.html.html"));
                Assert.Equal("portal {corpo}", Texto("portal_aviso18.htm.html"));
                Assert.Contains("{corpo}", Texto("INFRA_padrao.html.html"));
                Assert.DoesNotContain(zip.Entries, e => e.Name.Contains("notas18"));
            }
        }

        [Fact]
        public void MensagensAgendadasListaAsLinhas()
        {
            Programa.Execute("INSERT INTO MensagemEmailAgendada (Id, Destinatario, Assunto, EnviarEm) VALUES (18001, 'dora@r17', 'Lembrete 18', '2026-12-20 08:00:00')");

            // Single fails the test if id 18001 is missing or appears twice in the listing.
            var mensagem = Programa.Chame("Email", "MensagensAgendadas", Programa.Token()).Json["dados"].Single(m => (int)m["Id"] == 18001);
            Assert.Equal("Lembrete 18", (string)mensagem["assunto"]);
        }

        [Fact]
        public void ImagensDoConteudoEDaPessoaOuAPadrao()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Content 18007 has a listing image under the LMS area's cursos/7 folder. Person 18001
            // has a photo under usuarios/1.
            var conteudo = Path.Combine(Directory.CreateDirectory(Path.Combine(baseDir, "Areas", "LMS", "Arquivos", "uploads", "cursos", "7")).FullName, "18007-listagem.png");
            var pessoa = Path.Combine(Directory.CreateDirectory(Path.Combine(baseDir, "Arquivos", "uploads", "usuarios", "1")).FullName, "18001.png");
            // Each file gets different bytes, so the byte comparison shows which file was served
            // and not just that some PNG came back.
            File.WriteAllBytes(conteudo, new byte[] { 1, 8, 7 });
            File.WriteAllBytes(pessoa, new byte[] { 1, 8, 1 });

            // Ids 18008 and 18002 have no file, so the expected bytes are the default content and
            // user images.
            foreach (var (acao, id, esperado) in new[] {
                ("ImagemDeConteudo", "18007", conteudo), ("ImagemDeConteudo", "18008", Path.Combine(baseDir, "Arquivos", "imagens", "conteudo-padrao.png")),
                ("ImagemDoUsuario", "18001", pessoa), ("ImagemDoUsuario", "18002", Path.Combine(baseDir, "Arquivos", "imagens", "usuario-padrao.png")) })
            {
                var resposta = Programa.Chame("Arquivo", acao, Programa.Token(), metodo: "GET", id: id);
                Assert.Equal("image/png", resposta.Contexto.Response.ContentType);
                Assert.Equal(File.ReadAllBytes(esperado), ((MemoryStream)resposta.Contexto.Response.OutputStream).ToArray());
            }
        }
    }
}
