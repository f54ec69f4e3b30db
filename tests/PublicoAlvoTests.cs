/*
 * Tests the audience actions. Each test creates audiences through Cadastro with rules built by
 * Item and reads the members back through UsuarioPublicoAlvo ListagemUsuarios. xUnit builds a new
 * instance for each test, so the constructor runs every time. It seeds fixed-id companies, roles,
 * departments, positions and users with INSERT OR IGNORE, so repeated runs keep a single copy. It
 * also starts RotinasDeTeste, which records what saving an audience sends to the Rotinas channel.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// Públicos-alvo: gravação, seletor de pessoas, hierarquia, ativação, remoção.
    /// Pessoas: empresa A (7101) Ana analista, Bruno gerente, Carla analista demitida; empresa B
    /// (7102) Davi analista, Eva gerente.
    /// </summary>
    public class PublicoAlvoTests
    {
        /// <summary>
        /// Fetched once per instance, and so once per test.
        /// </summary>
        private readonly string token;

        public PublicoAlvoTests()
        {
            // Every row has a fixed id in the 7000 range and a language-1 translation. Carla holds
            // Ana's position 7301 but is Demitido, which is why the rules below never select her.
            Programa.Execute(@"INSERT OR IGNORE INTO Empresa (Id, Status) VALUES (7101, 'Ativa'), (7102, 'Ativa');
                INSERT OR IGNORE INTO T_EmpresaTraducao VALUES (7101, 1, 'Alfa PA'), (7102, 1, 'Beta PA');
                INSERT OR IGNORE INTO Cargo (Id) VALUES (7201), (7202);
                INSERT OR IGNORE INTO T_CargoTraducao VALUES (7201, 1, 'Analista'), (7202, 1, 'Gerente');
                INSERT OR IGNORE INTO Departamento (Id, IdEmpresa) VALUES (7401, 7101), (7402, 7102);
                INSERT OR IGNORE INTO T_DepartamentoTraducao VALUES (7401, 1, 'Depto A'), (7402, 1, 'Depto B');
                INSERT OR IGNORE INTO Posicao (Id, IdEmpresa, IdCargo, IdDepartamento) VALUES (7301, 7101, 7201, 7401), (7302, 7101, 7202, 7401), (7303, 7102, 7201, 7402), (7304, 7102, 7202, 7402);
                INSERT OR IGNORE INTO Usuario (IdPessoa, IdPosicao, Nome, Login, Status) VALUES (7001, 7301, 'Ana', 'ana.pa', 'Ativo'),
                    (7002, 7302, 'Bruno', 'bruno.pa', 'Ativo'), (7003, 7301, 'Carla', 'carla.pa', 'Demitido'), (7004, 7303, 'Davi', 'davi.pa', 'Ativo'), (7005, 7304, 'Eva', 'eva.pa', 'Ativo')");
            // Must run before any action that sends notifications; Inicie returns at once if the
            // listener already exists.
            RotinasDeTeste.Inicie();
            token = Programa.Token();
        }

        [Fact]
        public void PublicoDaEmpresaSelecionaSeusAtivosETrocarARegraIncluiEEncerraMembros()
        {
            // The company 7101 rule selects Ana and Bruno but not Carla, who is Demitido.
            var id = Cadastre("PA empresa A", Item("Empresa", "7101"));
            Assert.Equal(new[] { 7001, 7002 }, Membros(id));
            // Saving sent the channel a message whose IdDoConteudo is this audience's id.
            Assert.Contains(RotinasDeTeste.Recebidos, p => (int)p["IdDoConteudo"] == id);
            // Bruno segue a visibilidade com prazo: ao sair, guarda o SeguirVisibilidade.
            Programa.Execute($"UPDATE UsuarioPublicoAlvo SET SeguirVisibilidade = 1, PrazoVisibilidadeEmDias = 30 WHERE IdPublicoAlvo = {id} AND IdUsuario = 7002");

            // Replacing the rule with role 7201, Analista, with atualizar_regras true recomputes
            // the members: Ana stays, Davi joins from company B, and Bruno leaves.
            var atualizacao = Programa.Chame("PublicoAlvo", "Atualizacao", token, json: $"{{\"Id\":{id},\"titulo\":\"PA empresa A\",\"ativo\":true,\"atualizar_regras\":true,\"regras\":{{\"principais\":{{\"itens\":[{Item("Cargo", "7201")}]}}}}}}");
            Assert.True((bool)atualizacao.Json);
            Assert.Equal(new[] { 7001, 7004 }, Membros(id));
            // Bruno's row is closed with DataFinal, not deleted, and keeps SeguirVisibilidade = 1.
            Assert.Equal(1, Valor<int>($"SELECT COUNT(*) FROM UsuarioPublicoAlvo WHERE IdPublicoAlvo = {id} AND IdUsuario = 7002 AND DataFinal IS NOT NULL AND SeguirVisibilidade = 1"));
            // An unknown id comes back as a "message", not as false.
            var desconhecido = Programa.Chame("PublicoAlvo", "Atualizacao", token, json: "{\"Id\":987654,\"titulo\":\"PA nenhum\",\"regras\":{\"principais\":{\"itens\":[]}}}");
            Assert.Contains("Registro 987654 não encontrado", (string)desconhecido.Json["message"]);

            // The child names its parent through "pai". The listing reports the parent's id, and
            // Hierarquia holds the path "/parent/child/".
            var filho = Cadastre("PA filho de A", Item("Cargo", "7202"), id);
            var listagem = Programa.Chame("PublicoAlvo", "Listagem", token, Programa.Formulario("_termo", "PA filho de A"), metodo: "GET").Json;
            Assert.Equal(id, (int)listagem.Single()["pai"]);
            Assert.Equal($"/{id}/{filho}/", Valor<string>($"SELECT Hierarquia FROM PublicoAlvo WHERE Id = {filho}"));
        }

        /// <summary>
        /// B's rule uses A, and A is then changed to use B plus a secondary rule on company 7102;
        /// the update must still answer true despite the mutual reference.
        /// </summary>
        [Fact]
        public void PublicosQueUsamUmAoOutroNasRegrasSeAtualizam()
        {
            var a = Cadastre("PA ciclo A", Item("Empresa", "7101"));
            var b = Cadastre("PA ciclo B", Item("PublicoAlvo", a.ToString()));

            var atualizacao = Programa.Chame("PublicoAlvo", "Atualizacao", token, json: $"{{\"Id\":{a},\"titulo\":\"PA ciclo A\",\"ativo\":true,\"atualizar_regras\":true,\"regras\":{{\"principais\":{{\"itens\":[{Item("PublicoAlvo", b.ToString())}]}},\"secundarias\":[{{\"itens\":[{Item("Empresa", "7102")}]}}]}}}}");
            Assert.True((bool)atualizacao.Json);
        }

        [Fact]
        public void RegraPorTermoCasaComoOPatindexDoSqlServer()
        {
            // IniciaCom "[B-C]" vira o padrão "[B-C]%" (Carla está demitida); Contem "ERE" casa
            // sem diferenciar maiúsculas; "_" vale um caractere qualquer.
            Assert.Equal(new[] { 7002 }, Membros(Cadastre("PA termo conjunto", Item("Empresa", "7101") + "," + Item("UsuarioIncluir", "[B-C]", "IniciaCom"))));
            // "ERE" matches "Gerente" without regard to case, and the company 7102 item limits the
            // result to Eva.
            Assert.Equal(new[] { 7005 }, Membros(Cadastre("PA termo maiusculas", Item("Empresa", "7102") + "," + Item("Cargo", "ERE", "Contem"))));
            // "n_l" matches the "nal" in "Analista", while "Gerente" has no n followed by one
            // character and an l, so Davi alone matches.
            Assert.Equal(new[] { 7004 }, Membros(Cadastre("PA termo sublinhado", Item("Empresa", "7102") + "," + Item("Cargo", "n_l", "Contem"))));
            // O nível de cargo da empresa A é o do cargo Analista: casa pelo cargo da posição de cada um.
            Programa.Execute("INSERT OR IGNORE INTO EmpresaCargoNivel (Id, IdEmpresa) VALUES (7501, 7101); INSERT OR IGNORE INTO T_EmpresaCargoNivelTraducao VALUES (7501, 1, 'Pleno PA'); UPDATE Cargo SET IdEmpresaCargoNivel = 7501 WHERE Id = 7201");
            // "Pleno PA" contains "Pleno", and Analista is the role tied to that level, so the
            // Analistas of both companies match: Ana and Davi, Carla being Demitido.
            Assert.Equal(new[] { 7001, 7004 }, Membros(Cadastre("PA termo nivel", Item("NivelDeCargo", "Pleno", "Contem"))));
        }

        [Fact]
        public void GravacaoPorBulkCopyIncluiOsMembros()
        {
            // Switches saving to the bulk-copy path. The finally block restores the setting even
            // if the assertion fails, so later tests run on the default path.
            Programa.Execute("UPDATE Configuracao SET Valor = 'true' WHERE Chave = 'UsarBulkCopyVisibilidade'");
            try
            {
                // Company 7102 gives Davi and Eva on this path too.
                Assert.Equal(new[] { 7004, 7005 }, Membros(Cadastre("PA bulk copy", Item("Empresa", "7102"))));
            }
            finally
            {
                Programa.Execute("UPDATE Configuracao SET Valor = 'false' WHERE Chave = 'UsarBulkCopyVisibilidade'");
            }
        }

        [Fact]
        public void TituloVazioRespondeAMensagemDaValidacao()
        {
            // An empty title makes the answer report success false, with a message naming the
            // IdentificadorCliente field.
            var resposta = Programa.Chame("PublicoAlvo", "Cadastro", token, json: "{\"titulo\":\"\",\"ativo\":true}", metodo: "GET").Json;

            Assert.False((bool)resposta["success"]);
            Assert.Contains("IdentificadorCliente", (string)resposta["message"]);
            // Uma pessoa incluída por um identificador que não é número também volta da validação.
            var pessoaTexto = Programa.Chame("PublicoAlvo", "Cadastro", token, json: $"{{\"titulo\":\"PA pessoa texto\",\"ativo\":true,\"regras\":{{\"principais\":{{\"itens\":[{Item("UsuarioIncluir", "ana")}]}}}}}}", metodo: "GET").Json;
            // The single rule item is reported as regras[1], with the rejected value after the
            // colon.
            Assert.Equal("Valor incorreto para o campo regras[1].Identificador: ana", (string)pessoaTexto["message"]);
        }

        [Fact]
        public void InativarAtivarERemocaoMudamOQueAListagemMostra()
        {
            // Both audiences have empty rule lists; the second is a child of the first.
            var pai = Cadastre("PA lista pai", "");
            Cadastre("PA lista filho", "", pai);
            // Lists by the "PA lista" term and, when asked, includes inactive audiences, keeping
            // the titles in the order returned.
            string[] Titulos(bool inativos) => Programa.Chame("PublicoAlvo", "Listagem", token, Programa.Formulario("_termo", "PA lista", "exibir_inativos", inativos.ToString()), metodo: "GET")
                .Json.Select(p => (string)p["titulo"]).ToArray();

            // Inactivating the parent hides only the parent; the child stays listed.
            Programa.Chame("PublicoAlvo", "Inativar", token, Programa.Formulario("id", pai.ToString()), metodo: "GET");
            Assert.Equal(new[] { "PA lista filho" }, Titulos(false));
            Assert.Equal(new[] { "PA lista filho", "PA lista pai" }, Titulos(true));

            Programa.Chame("PublicoAlvo", "Ativar", token, Programa.Formulario("id", pai.ToString()), metodo: "GET");
            Assert.Equal(new[] { "PA lista filho", "PA lista pai" }, Titulos(false));

            Programa.Chame("PublicoAlvo", "Remocao", token, Programa.Formulario("id", pai.ToString()), metodo: "GET");
            // Even the listing with inactive audiences is empty afterwards, so removing the parent
            // also removed the child.
            Assert.Empty(Titulos(true));
        }

        [Fact]
        public void DeletarRegistroApagaAsRestricoesDoPublicoENaoAsDeOutroConteudo()
        {
            // Um público sem membros de um curso e outro de uma trilha; conteúdos cujo id é o id
            // do público guardam restrições a outro público (o 1º), que devem ficar.
            var outro = Cadastre("PA outro", "");
            // Inserted directly, with their content type and ConteudoId set and Visivel 0, instead
            // of through Cadastro.
            var curso = Valor<int>("INSERT INTO PublicoAlvo (IdentificadorCliente, Ativo, Visivel, Tipo, TipoDeConteudo, ConteudoId) VALUES ('PA del curso', 1, 0, 2, 1, 7501); SELECT last_insert_rowid()");
            var trilha = Valor<int>("INSERT INTO PublicoAlvo (IdentificadorCliente, Ativo, Visivel, Tipo, TipoDeConteudo, ConteudoId) VALUES ('PA del trilha', 1, 0, 3, 14, 7601); SELECT last_insert_rowid()");
            // Each table gets one row pointing at the audience to be deleted, and one whose
            // content id equals that audience's id but points at outro; only the first kind must
            // go.
            Programa.Execute($@"INSERT INTO CursoRestritoPara (Tipo, IdCurso, IdPublicoAlvo) VALUES (3, 7501, {curso}), (3, {curso}, {outro});
                INSERT INTO CursoIndicadoPara (IdCurso, IdPublicoAlvo) VALUES (7501, {curso}), ({curso}, {outro});
                INSERT INTO TrilhaRestritaPara (IdTrilha, IdPublicoAlvo) VALUES (7601, {trilha}), ({trilha}, {outro});
                INSERT INTO TrilhaEmpresaIndicadoPara (IdTrilhaEmpresa, IdPublicoAlvo) VALUES (7602, {trilha}), ({trilha}, {outro})");

            Programa.Chame("PublicoAlvo", "DeletarRegistro", token, Programa.Formulario("id", curso.ToString()), metodo: "GET");
            Programa.Chame("PublicoAlvo", "DeletarRegistro", token, Programa.Formulario("id", trilha.ToString()), metodo: "GET");

            Assert.Equal(0, Valor<int>($"SELECT COUNT(*) FROM PublicoAlvo WHERE Id IN ({curso}, {trilha})"));
            foreach (var tabela in new[] { "CursoRestritoPara", "CursoIndicadoPara", "TrilhaRestritaPara", "TrilhaEmpresaIndicadoPara" })
            {
                Assert.Equal(0, Valor<int>($"SELECT COUNT(*) FROM {tabela} WHERE IdPublicoAlvo IN ({curso}, {trilha})"));
                Assert.Equal(1, Valor<int>($"SELECT COUNT(*) FROM {tabela} WHERE IdPublicoAlvo = {outro}"));
            }
        }

        /// <summary>
        /// Sends Cadastro as GET with a JSON body. pai 0 means no parent, and itens is a
        /// comma-joined list of Item strings, empty for no rules. Returns the new "Id".
        /// </summary>
        private int Cadastre(string titulo, string itens, int pai = 0) =>
            (int)Programa.Chame("PublicoAlvo", "Cadastro", token, json: $"{{\"titulo\":\"{titulo}\",\"ativo\":true,\"pai\":{pai},\"regras\":{{\"principais\":{{\"itens\":[{itens}]}}}}}}", metodo: "GET").Json["Id"];

        /// <summary>
        /// Returns the member user ids in ascending order, matching the sorted arrays the tests
        /// expect.
        /// </summary>
        private int[] Membros(int id) =>
            Programa.Chame("UsuarioPublicoAlvo", "ListagemUsuarios", token, Programa.Formulario("idPublicoAlvo", id.ToString())).Json["dados"].Select(u => (int)u["Id"]).OrderBy(i => i).ToArray();

        /// <summary>
        /// Builds one rule item; tipoValor defaults to "Identificador" and the values are inserted
        /// unescaped.
        /// </summary>
        internal static string Item(string tipo, string valor, string tipoValor = "Identificador") =>
            $"{{\"tipo\":\"{tipo}\",\"tipo_valor\":\"{tipoValor}\",\"valor\":\"{valor}\"}}";

        internal static T Valor<T>(string sql) => Programa.Valor<T>(sql);
    }
}
