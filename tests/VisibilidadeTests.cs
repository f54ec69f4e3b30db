/*
 * Integration tests that seed companies, positions, users, courses and a trail, then call the
 * PublicoAlvo and Conteudo endpoints through Programa and check the rows those calls write. Each
 * restriction is built by Restrinja with one rule item, company 8101, so its members are the two
 * active users there, 8001 and 8002, while dismissed Carla and company 8102's Davi stay out.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Xunit;
using static Infra.Tests.PublicoAlvoTests;

namespace Infra.Tests
{
    /// <summary>
    /// Quem vê um conteúdo: públicos de um curso e de uma trilha, consulta e remoção.
    /// Pessoas: empresa 8101 Ana e Bruno ativos, Carla demitida; empresa 8102 Davi.
    /// </summary>
    public class VisibilidadeTests
    {
        private readonly string token;

        public VisibilidadeTests()
        {
            // INSERT OR IGNORE lets this seed run again for every test instance without failing on
            // rows an earlier test already created.
            Programa.Execute(@"INSERT OR IGNORE INTO Empresa (Id, Status) VALUES (8101, 'Ativa'), (8102, 'Ativa');
                INSERT OR IGNORE INTO Posicao (Id, IdEmpresa) VALUES (8301, 8101), (8302, 8102);
                INSERT OR IGNORE INTO Usuario (IdPessoa, IdPosicao, Nome, Status) VALUES (8001, 8301, 'Ana V', 'Ativo'), (8002, 8301, 'Bruno V', 'Ativo'),
                    (8003, 8301, 'Carla V', 'Demitido'), (8004, 8302, 'Davi V', 'Ativo');
                INSERT OR IGNORE INTO Curso (Id, Status, Visibilidade) VALUES (8501, 'Ativo', 'Publico'), (8502, 'Ativo', 'Publico');
                INSERT OR IGNORE INTO Trilha (Id, Status, Visibilidade, EnviarComunicadoVisibilidade) VALUES (8601, 'Ativo', 'Publico', 1)");
            RotinasDeTeste.Inicie();
            // The token is read after seeding and passed to every endpoint call in both tests.
            token = Programa.Token();
        }

        [Fact]
        public void RestringirCursoETrilhaAEmpresaGravaRestricoesMembrosEInscricoes()
        {
            var curso = Restrinja(8501, "CursoOnline");
            Assert.Equal("Restrito", Valor<string>("SELECT Visibilidade FROM Curso WHERE Id = 8501"));
            Assert.Equal(curso, Valor<int>("SELECT IdPublicoAlvo FROM CursoRestritoPara WHERE IdCurso = 8501"));
            // The query lists the three audience kinds in this order; only RestritoPara has
            // members, because Restrinja fills just the restricted list and the course is sent
            // with inscricao_automatica false.
            var consulta = Programa.Chame("Conteudo", "Consulta", token, Programa.Formulario("idDoConteudo", "8501", "tipoDeConteudo", "CursoOnline"), metodo: "GET").Json["dados"];
            Assert.Equal(new[] { "RestritoPara:2", "IndicadoPara:0", "InscricaoAutomatica:0" },
                consulta.Select(p => $"{p["tipo_publico"]}:{p["quantidade_usuario_vinculado"]}"));
            // The call must also have left an entry in RotinasDeTeste.Recebidos whose IdDoConteudo
            // is 8501.
            Assert.Contains(RotinasDeTeste.Recebidos, p => (int)p["IdDoConteudo"] == 8501);

            var trilha = Restrinja(8601, "Trilhas", inscricaoAutomatica: true);
            Assert.Equal(trilha, Valor<int>("SELECT IdPublicoAlvo FROM TrilhaRestritaPara WHERE IdTrilha = 8601"));
            // The ordered subquery makes group_concat yield a fixed string, so the enrolled users
            // must be exactly 8001 and 8002.
            Assert.Equal("8001,8002", Valor<string>("SELECT group_concat(IdUsuario) FROM (SELECT IdUsuario FROM UsuariosTrilha WHERE IdTrilha = 8601 ORDER BY IdUsuario)"));
            // Passing inscricaoAutomatica true must write exactly one automatic enrollment row for
            // the trail.
            Assert.Equal(1, Valor<int>("SELECT COUNT(*) FROM InscricaoAutomaticaConteudo WHERE IdConteudo = 8601"));
            // Uma trilha sem os dados de comunicado não envia comunicado, e o público é gravado.
            Assert.True(Restrinja(8602, "Trilhas") > 0);
        }

        [Fact]
        public void RemocaoPorConteudoEncerraSoOsMembrosDosPublicosDoConteudo()
        {
            // This audience uses the same company rule but belongs to no content, so it shows
            // whether removal reaches beyond the course.
            var avulso = (int)Programa.Chame("PublicoAlvo", "Cadastro", token, json: $"{{\"titulo\":\"PA avulso V\",\"ativo\":true,\"regras\":{{\"principais\":{{\"itens\":[{Item("Empresa", "8101")}]}}}}}}", metodo: "GET").Json["Id"];
            var curso = Restrinja(8502, "CursoOnline");

            var resposta = Programa.Chame("PublicoAlvo", "RemocaoPorConteudo", token, Programa.Formulario("idConteudo", "8502", "tipoConteudo", "CursoOnline"), metodo: "GET").Json;

            Assert.True((bool)resposta["sucesso"]);
            // Removal closes memberships by setting DataFinal, so no open row may remain for the
            // course's audience.
            Assert.Equal(0, Valor<int>($"SELECT COUNT(*) FROM UsuarioPublicoAlvo WHERE IdPublicoAlvo = {curso} AND DataFinal IS NULL"));
            Assert.Equal(2, Valor<int>($"SELECT COUNT(*) FROM UsuarioPublicoAlvo WHERE IdPublicoAlvo = {avulso} AND DataFinal IS NULL"));
            // The course's audiences are looked up with TipoDeConteudo 1 and must all be flagged
            // Excluido.
            Assert.Equal(0, Valor<int>("SELECT COUNT(*) FROM PublicoAlvo WHERE ConteudoId = 8502 AND TipoDeConteudo = 1 AND Excluido = 0"));
        }

        /// <summary>
        /// Returns the new audience Id; the boolean is lowercased because bool.ToString gives
        /// "True" or "False", and doubled braces emit literal JSON braces.
        /// </summary>
        private int Restrinja(int conteudo, string tipo, bool inscricaoAutomatica = false) =>
            (int)Programa.Chame("PublicoAlvo", "CadastroPublicoAlvoDoConteudo", token, metodo: "GET",
                json: $"{{\"conteudo_id\":{conteudo},\"tipo_de_conteudo\":\"{tipo}\",\"visibilidade\":\"Restrito\",\"ativo\":true,\"regras\":{{\"principais\":{{\"inscricao_automatica\":{inscricaoAutomatica.ToString().ToLower()},\"itens\":[{Item("Empresa", "8101")}]}}}}}}").Json["Id"];
    }
}
