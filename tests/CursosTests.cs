/*
 * Exercises the training-catalog controllers end to end: each test gets a token from
 * Programa.Token, calls actions through Programa.Chame, checks the returned JSON and, where the
 * response cannot show it, reads the SQLite tables directly through Valor. Pessoa and Valor come
 * from ImportacaoTests through the static using. Every test names its data with a distinctive word
 * such as "Oferta", "InstCat" or "Catalogo" and filters listings by that word, so the exact-list
 * assertions rely on that word appearing in no other rows. The private helpers only shape
 * requests: a form post, a raw JSON post, and offering creation with fixed defaults.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Newtonsoft.Json.Linq;
using Xunit;
using static Infra.Tests.ImportacaoTests;

namespace Infra.Tests
{
    /// <summary>
    /// O catálogo de treinamentos: ofertas e seus participantes, linhas de portfólio, fornecedores,
    /// instrutores, os autocompletes do catálogo e os currículos.
    /// </summary>
    public class CursosTests
    {
        /// <summary>
        /// Posts formulario as alternating name/value pairs, built into a form by
        /// Programa.Formulario, and keeps only the parsed JSON of the answer.
        /// </summary>
        private static JToken Chame(string controlador, string acao, string token, params string[] formulario) =>
            Programa.Chame(controlador, acao, token, Programa.Formulario(formulario)).Json;

        /// <summary>
        /// Sends a raw JSON body instead of a form, for actions that bind a whole object such as
        /// Cadastro and Atualizacao.
        /// </summary>
        private static JToken Json(string controlador, string acao, string token, string json) =>
            Programa.Chame(controlador, acao, token, json: json).Json;

        /// <summary>
        /// Creates an offering with one supplier given by name, 4 hours, status Aprovado, origin
        /// Empresa and a conclusion date, and returns the "id" of the answer. A comma is always
        /// written before extra, so extra must hold one or more JSON property pairs; for example
        /// "\"segmentacao\":\"Nenhum\"" ends the body as ...,"segmentacao":"Nenhum"}. Names go in
        /// unescaped, so they must not contain quotes.
        /// </summary>
        private static int Oferta(string token, string nome, string fornecedor, string extra) =>
            (int)Json("CursoExtracurricularEspecifico", "Cadastro", token,
                $"{{\"nome\":\"{nome}\",\"fornecedor\":[{{\"nome\":\"{fornecedor}\"}}],\"carga_horaria\":\"04:00\",\"status\":\"Aprovado\",\"origem\":\"Empresa\",\"data_conclusao\":\"2026-05-10T00:00:00\",{extra}}}")["id"];

        /// <summary>
        /// Takes one field from each element, "nome" by default, and sorts the values so the
        /// assertions do not depend on the order the server returns.
        /// </summary>
        private static string[] Nomes(JToken lista, string campo = "nome") => lista.Select(x => (string)x[campo]).OrderBy(x => x).ToArray();

        /// <summary>
        /// Takes one offering through creation, filtered listings, lookup, editing, adding and
        /// removing participants and deletion, then covers validation, an offering with no
        /// supplier, and one with two suppliers.
        /// </summary>
        [Fact]
        public void OfertaComParticipantesInstrutorECategoriaDoCadastroARemocao()
        {
            var token = Programa.Token();
            var lia = Pessoa("Lia Oferta", "51144477735");
            var noe = Pessoa("Noe Oferta", "52233344405");
            // Rui is inserted straight into Instrutor with a new person's user id, so the offering
            // below can refer to him by name in "instrutor".
            Programa.Execute("INSERT INTO Instrutor (Nome, Status, IdUsuario) VALUES ('Rui Oferta', 'Ativo', @id)", new { id = Pessoa("Rui Oferta", "53144477735") });
            // Inserts the category and then its language-1 translation. It reads the category id
            // back through the translation row, because after the second insert
            // last_insert_rowid() points at the translation and no longer at the category.
            int Categoria(string nome) => Valor<int>("INSERT INTO CategoriaUnica (Curso) VALUES (1); INSERT INTO T_CategoriaUnicaTraducao (Nome, IdIdioma, IdCategoriaUnica) VALUES (@nome, 1, last_insert_rowid()); SELECT IdCategoriaUnica FROM T_CategoriaUnicaTraducao WHERE Id = last_insert_rowid()", new { nome });
            var categoria = Categoria("Categoria Oferta");
            var (categoriaB, categoriaC) = (Categoria("Categoria Oferta B"), Categoria("Categoria Oferta C"));

            // Java gets an instructor, one category, a cost of 250.5 in currency 1 and two
            // students, with Noe set to EmAndamento.
            var java = Oferta(token, "Java Oferta", "Fornecedor Oferta A", $"\"segmentacao\":\"Tecnica\",\"tipo_Curso\":\"Online\",\"instrutor\":[{{\"nome\":\"Rui Oferta\"}}],\"categoria\":[{{\"Id\":{categoria}}}],\"custo\":{{\"idMoedaOficial\":1,\"custoTreinamento\":250.5}},\"aluno\":[{{\"Id\":{lia}}},{{\"Id\":{noe},\"status\":\"EmAndamento\"}}]");
            // Go differs from Java in supplier, segmentation and course type, and has two
            // categories, so each filter below tells the two apart.
            var go = Oferta(token, "Go Oferta", "Fornecedor Oferta B", $"\"segmentacao\":\"Comportamental\",\"tipo_Curso\":\"Presencial\",\"categoria\":[{{\"Id\":{categoriaB}}},{{\"Id\":{categoriaC}}}]");

            // Several filters travel in one "parametros" string joined by "(&)". Distinct reduces
            // repeated names so the assertion compares offerings, not rows.
            string[] Listagem(string parametros) => Nomes(Chame("CursoExtracurricularEspecifico", "Listagem", token, "parametros", parametros)["dados"]).Distinct().ToArray();
            Assert.Equal(new[] { "Java Oferta" }, Listagem("termo=java oferta"));
            Assert.Equal(new[] { "Go Oferta" }, Listagem("fornecedor=Fornecedor Oferta B"));
            // All three conditions must hold together; only Go is Comportamental, and both
            // offerings have the 04:00 workload.
            Assert.Equal(new[] { "Go Oferta" }, Listagem("segmentacao=Comportamental(&)cargaHoraria=04:00(&)ItemsPerPage=50"));
            var consulta = Chame("CursoExtracurricularEspecifico", "Consulta", token, "id", java.ToString());
            Assert.Equal(("Rui Oferta", "Categoria Oferta", 250.5m), ((string)consulta["instrutor"].Single()["nome"], (string)consulta["categoria"].Single()["nome"], (decimal)consulta["custo"]["custoTreinamento"]));
            // ListagemParcial filters by supplier id, not by name, so the id is read from Go's
            // detail first.
            var fornecedorGo = (string)Chame("CursoExtracurricularEspecifico", "Consulta", token, "id", go.ToString())["fornecedor"].Single()["Id"];
            Assert.Equal(new[] { "Go Oferta" }, Nomes(Chame("CursoExtracurricularEspecifico", "ListagemParcial", token, "parametros", "fornecedor=" + fornecedorGo)["dados"]));
            // Go has categories B and C, yet the expected text shows only B, so the category list
            // of each row in the partial listing must be limited to the category filtered on.
            string[] PorCategoria(int id) => Chame("CursoExtracurricularEspecifico", "ListagemParcial", token, "parametros", "categoria=" + id)["dados"]
                .Select(oferta => $"{oferta["nome"]}: {string.Join(",", oferta["categoria"].Select(c => c["nome"]))}").ToArray();
            Assert.Equal(new[] { "Go Oferta: Categoria Oferta B" }, PorCategoria(categoriaB));
            Assert.Equal(new[] { "Java Oferta: Categoria Oferta" }, PorCategoria(categoria));

            JToken Participantes(int oferta) => Chame("CursoExtracurricularEspecifico", "ListagemParticipantes", token, "idCursoExtracurricularEspecifico", oferta.ToString())["dados"];
            Assert.Equal(new[] { "Lia Oferta", "Noe Oferta" }, Nomes(Participantes(java)));

            // Editar grava os novos valores; quem entra depois herda o tipo do curso da oferta.
            Json("CursoExtracurricularEspecifico", "Atualizacao", token, $"{{\"Id\":{go},\"nome\":\"Go Oferta Nova\",\"fornecedor\":[{{\"nome\":\"Fornecedor Oferta B\"}}],\"carga_horaria\":\"06:00\",\"status\":\"Reprovado\",\"segmentacao\":\"Comportamental\",\"tipo\":\"Presencial\"}}");
            // The workload sent as "06:00" comes back as "6:00".
            var editada = Chame("CursoExtracurricularEspecifico", "Consulta", token, "id", go.ToString());
            Assert.Equal(("Go Oferta Nova", "Reprovado", "6:00"), ((string)editada["nome"], (string)editada["status"], (string)editada["carga_horaria"]));
            // Noe joins Go after the edit. His new row, the one with IdCurriculo set, must carry
            // Tipo "Presencial", the value sent as "tipo" in the edit.
            Json("CursoExtracurricularEspecifico", "CadastrarParticipantes", token, $"{{\"Id\":{go},\"aluno\":[{{\"Id\":{noe}}}]}}");
            Assert.Equal("Presencial", Valor<string>("SELECT Tipo FROM PortifolioCursoExtracurricular WHERE IdCursoExtracurricularEspecifico = @go AND IdCurriculo IS NOT NULL", new { go }));

            // Removal is keyed by the participant's IdPortifolio, taken from the participant
            // listing and sent as a GET with "idPortifolio=...".
            Programa.Chame("CursoExtracurricularEspecifico", "RemoverParticipantes", token, Programa.Formulario("parametros", "idPortifolio=" + Participantes(java).First(p => (string)p["nome"] == "Noe Oferta")["IdPortifolio"]), metodo: "GET");
            Assert.Equal(new[] { "Lia Oferta" }, Nomes(Participantes(java)));

            Chame("CursoExtracurricularEspecifico", "Remocao", token, "id", java.ToString());
            // Once removed, Consulta answers with a message in place of the data.
            Assert.Equal($"Registro {java} não encontrado", (string)Chame("CursoExtracurricularEspecifico", "Consulta", token, "id", java.ToString())["Mensagens"].Single());
            // Summing the two counts lets one assertion check that the course row and all its
            // portfolio rows are gone.
            Assert.Equal(0, Valor<int>("SELECT (SELECT COUNT(*) FROM CursoExtracurricular WHERE Nome = 'Java Oferta') + (SELECT COUNT(*) FROM PortifolioCursoExtracurricular WHERE IdCursoExtracurricularEspecifico = @java)", new { java }));
            // An unknown segmentation "xyz" makes Cadastro answer erro true, while "Nenhum" on the
            // next line is accepted.
            Assert.True((bool)Json("CursoExtracurricularEspecifico", "Cadastro", token, "{\"nome\":\"Erro Oferta\",\"segmentacao\":\"xyz\",\"fornecedor\":[{\"nome\":\"Fornecedor Oferta A\"}]}")["erro"]);
            Assert.True(Oferta(token, "Nenhum Oferta", "Fornecedor Oferta A", "\"segmentacao\":\"Nenhum\"") > 0);

            // Uma oferta sem fornecedor aceita edição, e o participante entra com o fornecedor do pedido.
            var semFornecedor = (int)Json("CursoExtracurricularEspecifico", "Cadastro", token, "{\"nome\":\"Sem Fornecedor Oferta\",\"carga_horaria\":\"04:00\",\"status\":\"Aprovado\"}")["id"];
            // Atualizacao answers here with a bare boolean, not an object.
            Assert.True((bool)Json("CursoExtracurricularEspecifico", "Atualizacao", token, $"{{\"Id\":{semFornecedor},\"nome\":\"Sem Fornecedor Oferta\",\"carga_horaria\":\"05:00\",\"status\":\"Aprovado\"}}"));
            Json("CursoExtracurricularEspecifico", "CadastrarParticipantes", token, $"{{\"Id\":{semFornecedor},\"fornecedor\":[{{\"nome\":\"Fornecedor Oferta A\"}}],\"aluno\":[{{\"Id\":{lia}}}]}}");
            Assert.Equal(new[] { "Lia Oferta" }, Nomes(Participantes(semFornecedor)));

            // Com dois fornecedores, a edição grava cada linha do participante com o seu fornecedor.
            var fornecedores = "\"fornecedor\":[{\"nome\":\"Fornecedor Oferta A\"},{\"nome\":\"Fornecedor Oferta B\"}]";
            var dupla = (int)Json("CursoExtracurricularEspecifico", "Cadastro", token, $"{{\"nome\":\"Dupla Oferta\",{fornecedores},\"carga_horaria\":\"04:00\",\"aluno\":[{{\"Id\":{lia}}}]}}")["id"];
            Json("CursoExtracurricularEspecifico", "Atualizacao", token, $"{{\"Id\":{dupla},\"nome\":\"Dupla Oferta\",{fornecedores},\"carga_horaria\":\"06:00\",\"status\":\"Aprovado\",\"aluno\":[{{\"Id\":{lia}}}]}}");
            // After the edit to "06:00", each of Lia's two rows holds 6.0 hours and its own
            // supplier. The subquery orders by Id so the rows are joined in insertion order,
            // giving "A:6.0,B:6.0".
            Assert.Equal("Fornecedor Oferta A:6.0,Fornecedor Oferta B:6.0", Valor<string>("SELECT group_concat(i.Nome || ':' || p.CargaHoraria) FROM (SELECT * FROM PortifolioCursoExtracurricular WHERE IdCursoExtracurricularEspecifico = @dupla AND IdCurriculo IS NOT NULL ORDER BY Id) p JOIN InstituicaoExtracurricular i ON i.Id = p.IdInstituicaoExtracurricular", new { dupla }));
        }

        /// <summary>
        /// Suppliers are created active, found by term and by autocomplete, and renamed. Removal
        /// then marks a supplier Inativo rather than deleting it, since Consulta still returns it.
        /// </summary>
        [Fact]
        public void FornecedoresListadosRenomeadosEInativados()
        {
            var token = Programa.Token();
            // Returns the id of the new active supplier.
            int Cria(string nome) => (int)Json("InstituicaoExtracurricular", "Cadastro", token, $"{{\"nome\":\"{nome}\",\"status\":\"Ativo\"}}")["id"];
            var um = Cria("Prov Catalogo 1");
            var dois = Cria("Prov Catalogo 2");
            string[] Listagem() => Nomes(Chame("InstituicaoExtracurricular", "Listagem", token, "parametros", "termo=prov catalogo")["dados"]);
            Assert.Equal(new[] { "Prov Catalogo 1", "Prov Catalogo 2" }, Listagem());
            // Autocomplete items carry the name under "text", and the partial term "prov cat" is
            // enough to match both.
            Assert.Equal(new[] { "Prov Catalogo 1", "Prov Catalogo 2" }, Nomes(Chame("InstituicaoExtracurricular", "ListagemAutoComplete", token, "query", "prov cat"), "text"));

            Json("InstituicaoExtracurricular", "Atualizacao", token, $"{{\"id\":{dois},\"nome\":\"Prov Catalogo Dois\",\"status\":\"Ativo\"}}");
            Assert.Equal("Prov Catalogo Dois", (string)Chame("InstituicaoExtracurricular", "Consulta", token, "id", dois.ToString())["nome"]);
            Chame("InstituicaoExtracurricular", "Remocao", token, "id", um.ToString());
            Assert.Equal(new[] { "Prov Catalogo Dois" }, Listagem());
            // The removed supplier leaves the listing but Consulta still finds it, now with status
            // Inativo.
            Assert.Equal("Inativo", (string)Chame("InstituicaoExtracurricular", "Consulta", token, "id", um.ToString())["status"]);
        }

        /// <summary>
        /// Takes one portfolio line through a full-object edit, a batch data update, a
        /// status-filtered listing and removal, and checks that a removed line stays gone after the
        /// offering is edited.
        /// </summary>
        [Fact]
        public void LinhaDePortfolioEditadaAtualizadaERemovida()
        {
            var token = Programa.Token();
            var ugo = Pessoa("Ugo Portfolio", "54233344405");
            var oferta = Oferta(token, "Portfolio Curso", "Fornecedor Portfolio", $"\"aluno\":[{{\"Id\":{ugo}}}]");
            JToken Participantes() => Chame("CursoExtracurricularEspecifico", "ListagemParticipantes", token, "idCursoExtracurricularEspecifico", oferta.ToString())["dados"];
            // The single participant's IdPortifolio is the portfolio row edited below.
            var linha = (int)Participantes().Single()["IdPortifolio"];
            // The answer is kept as a JObject so one field can be changed and the whole object
            // sent back to Atualizacao.
            var portfolio = (JObject)Chame("PortifolioCursoExtracurricular", "Consulta", token, "id", linha.ToString());
            // Uma segunda oferta do mesmo curso também ganha a sua linha modelo, que a listagem parcial mostra.
            var segunda = Oferta(token, "Portfolio Curso", "Fornecedor Portfolio", $"\"aluno\":[{{\"Id\":{ugo},\"status\":\"EmAndamento\"}}]");
            // The portfolio's instituicao_extracurricular_id is the supplier id that
            // ListagemParcial filters by.
            Assert.Contains(segunda, Chame("CursoExtracurricularEspecifico", "ListagemParcial", token, "parametros", "fornecedor=" + portfolio["instituicao_extracurricular_id"])["dados"].Select(o => (int)o["Id"]));
            portfolio["status"] = "Reprovado";
            Json("PortifolioCursoExtracurricular", "Atualizacao", token, portfolio.ToString());
            Assert.Equal("Reprovado", (string)Chame("PortifolioCursoExtracurricular", "Consulta", token, "id", linha.ToString())["status"]);

            // AtualizacaoDeDados takes a batch under "Alunos"; "02:15" is read back below as 2.25
            // hours, that is 2 + 15/60.
            Json("PortifolioCursoExtracurricular", "AtualizacaoDeDados", token, $"{{\"Alunos\":[{{\"idPortifolio\":{linha},\"cargaHoraria\":\"02:15\",\"status\":\"Aprovado\",\"nota\":7.5}}]}}");
            // Filters by course, supplier and status, then keeps only this test's line.
            JToken[] Listagem(string status) => Programa.Chame("PortifolioCursoExtracurricular", "Listagem", token, Programa.Formulario("idCursoExtracurricular", (string)portfolio["curso_extracurricular_id"],
                "idInstituicaoExtracurricular", (string)portfolio["instituicao_extracurricular_id"], "status", status)).Json["dados"].Where(x => (int)x["Id"] == linha).ToArray();
            Assert.Equal((2.25m, 7.5m), ((decimal)Listagem("Aprovado").Single()["carga_horaria"], (decimal)Listagem("Aprovado").Single()["nota"]));
            // The batch set the line to Aprovado, so filtering by Reprovado no longer returns it.
            Assert.Empty(Listagem("Reprovado"));
            Chame("PortifolioCursoExtracurricular", "Remocao", token, "id", linha.ToString());
            Assert.Empty(Listagem("Aprovado"));
            // A linha removida não volta na lista de participantes nem numa edição sem a lista de alunos.
            Assert.Empty(Participantes());
            // This edit sends no "aluno" list, and the removed line must not come back because of
            // it.
            Json("CursoExtracurricularEspecifico", "Atualizacao", token, $"{{\"Id\":{oferta},\"nome\":\"Portfolio Curso\",\"fornecedor\":[{{\"nome\":\"Fornecedor Portfolio\"}}],\"carga_horaria\":\"04:00\",\"status\":\"Aprovado\"}}");
            Assert.Empty(Participantes());
            // Remover a segunda oferta deixa o curso da primeira.
            Chame("CursoExtracurricularEspecifico", "Remocao", token, "id", segunda.ToString());
            // The second offering shares the course name. Removing it still leaves the first
            // offering and its course readable.
            Assert.Equal("Portfolio Curso", (string)Chame("CursoExtracurricularEspecifico", "Consulta", token, "id", oferta.ToString())["nome"]);
        }

        [Fact]
        public void InstrutoresECatalogoNosAutocompletes()
        {
            var token = Programa.Token();
            // Ana is linked to a user and active. Beto has no user and is Inativo.
            // last_insert_rowid() returns each new id.
            var ana = Valor<int>("INSERT INTO Instrutor (Nome, Status, IdUsuario) VALUES ('Ana InstCat', 'Ativo', @id); SELECT last_insert_rowid()", new { id = Pessoa("Ana InstCat", "55144477735") });
            var beto = Valor<int>("INSERT INTO Instrutor (Nome, Status) VALUES ('Beto InstCat', 'Inativo'); SELECT last_insert_rowid()");
            string[] Instrutores(string parametros) => Nomes(Chame("Instrutor", "Listagem", token, "parametros", parametros)["dados"]);
            Assert.Equal(new[] { "Ana InstCat" }, Instrutores("termo=instcat"));
            // Inactive instructors appear only with exibirInativos=true.
            Assert.Equal(new[] { "Ana InstCat", "Beto InstCat" }, Instrutores("termo=instcat(&)exibirInativos=true"));
            Assert.Equal("Ana InstCat", (string)Chame("Instrutor", "Consulta", token, "id", ana.ToString())["nome"]);
            Chame("Instrutor", "Remocao", token, "id", beto.ToString());
            // Instructor removal deletes the row outright, unlike supplier removal, which only
            // marks it Inativo.
            Assert.Equal(0, Valor<int>("SELECT COUNT(*) FROM Instrutor WHERE Id = @beto", new { beto }));

            var oferta = Oferta(token, "Curso Catalogo", "Fornecedor Catalogo", "\"instrutor\":[{\"nome\":\"Ana InstCat\"}]");
            // The offering names Ana by name only, yet the link listing filtered by her id returns
            // exactly that offering.
            Assert.Equal(oferta, (int)Chame("InstrutorExtracurricular", "Listagem", token, "parametros", "instrutor=" + ana)["dados"].Single()["curso_extracurricular_especifico_id"]);
            Assert.Contains("Ana InstCat", Nomes(Chame("InstrutorExtracurricular", "ListagemAutoComplete", token, "query", "ana instcat"), "text"));
            // The offering's creation also created the course row that this autocomplete finds;
            // its "id" feeds Consulta.
            var curso = Chame("CursoExtracurricular", "ListagemAutoComplete", token, "query", "curso catalogo").Single();
            Assert.Equal("Curso Catalogo", (string)Chame("CursoExtracurricular", "Consulta", token, "id", (string)curso["id"])["nome"]);

            // Each parent row is followed by its language-1 translation, and last_insert_rowid()
            // gives that translation its parent's id. The category color and the empty track image
            // only fill required columns.
            Programa.Execute(@"INSERT INTO CursoCategoria (Cor) VALUES ('azul'); INSERT INTO T_CursoCategoriaTraducao (IdCursoCategoria, IdIdioma, Nome) VALUES (last_insert_rowid(), 1, 'Dados Catalogo');
                INSERT INTO CategoriaUnica (Curso) VALUES (1); INSERT INTO T_CategoriaUnicaTraducao (Nome, IdIdioma, IdCategoriaUnica) VALUES ('Unica Catalogo', 1, last_insert_rowid());
                INSERT INTO TrilhaEscola (Imagem) VALUES (''); INSERT INTO T_TrilhaEscolaTraducao (IdTrilhaEscola, IdIdioma, Titulo) VALUES (last_insert_rowid(), 1, 'Escola Catalogo')");
            var categoria = Chame("CursoCategoria", "ListagemAutoComplete", token, "query", "dados catal").Single();
            Assert.Equal("Dados Catalogo", (string)Chame("CursoCategoria", "Consulta", token, "id", (string)categoria["id"])["nome"]);
            Assert.Equal(new[] { "Unica Catalogo" }, Nomes(Chame("CategoriaUnica", "ListagemAutoComplete", token, "query", "unica catal"), "text"));
            Assert.Equal(new[] { "Escola Catalogo" }, Nomes(Chame("TrilhaEscola", "ListagemAutoComplete", token, "query", "escola catal"), "text"));
        }

        /// <summary>
        /// Creates a curriculum for a new person and checks its six sections, that a second request
        /// returns the same curriculum, and the lookup and listing by person.
        /// </summary>
        [Fact]
        public void CurriculoCriadoComAsSeisSecoesUmaVezPorPessoa()
        {
            var token = Programa.Token();
            var pessoa = Pessoa("Vera Curriculo", "56233344405");
            // Cadastrar answers with the curriculum id and the ids of its six sections.
            var curriculo = Chame("Curriculo", "Cadastrar", token, "IdUsuario", pessoa.ToString());
            var secoes = new[] { "dados_pessais_id", "dados_internos_id", "contato_id", "interesse_id", "historico_profissional_interno_id", "historico_profissional_externo_id" };
            Assert.All(secoes, s => Assert.True((int)curriculo[s] > 0, s));
            // The personal-data section's Apelido is filled with the person's name.
            Assert.Equal("Vera Curriculo", Valor<string>("SELECT Apelido FROM PortifolioDadosPessoais WHERE Id = @id", new { id = (int)curriculo["dados_pessais_id"] }));
            // A second Cadastrar for the same person returns the same id instead of creating
            // another curriculum.
            Assert.Equal((int)curriculo["id"], (int)Chame("Curriculo", "Cadastrar", token, "IdUsuario", pessoa.ToString())["id"]);
            Assert.Equal(pessoa, (int)Chame("Curriculo", "Consulta", token, "id", (string)curriculo["id"])["usuario_id"]);
            // idEsperado filters the listing by person id, and the listing must return exactly
            // this curriculum.
            Assert.Equal((int)curriculo["id"], (int)Chame("Curriculo", "Listagem", token, "parametros", $"idEsperado={pessoa}(&)ItemsPerPage=10")["dados"].Single()["Id"]);
        }
    }
}
