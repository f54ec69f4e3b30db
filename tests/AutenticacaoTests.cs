/*
 * Tests login through the Autenticacao controller. A token issued to a seeded user opens protected
 * actions, and the claims decoded from it come back in a fixed order. Wrong credentials return
 * status 500 with a validation message, a protected action without a token returns 401, and
 * Operacoes/Ping answers without one.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    public class AutenticacaoTests
    {
        [Fact]
        public void CadaPessoaRecebeUmTokenComAsSuasClaims()
        {
            // Users are inserted with SQL under ids 801 and 802, because the database persists
            // across the whole run and these ids must not clash with other tests.
            Programa.Execute("INSERT INTO Usuario (IdPessoa, Nome, Login, Email, Perfil, Senha, Documento, DocumentoTipo, Status) VALUES (801, 'Beatriz Token', 'beatriz.token', 'beatriz@local', 'Usuario', 'segredo', '11144477735', 'Cpf', 'Ativo')," +
                " (802, 'Caio Sem Tipo', 'caio.token', 'caio@local', 'Usuario', 'segredo', '123', NULL, 'Ativo')");
            // Sem tipo de documento, o token também abre as ações.
            Assert.Equal(200, Programa.Chame("Cargo", "Listagem", Programa.Token("caio.token", "segredo"), Programa.Formulario("parametros", "CurrentPage=0")).Status);

            // The seeded admin account is expected to carry IdPessoa "1".
            foreach (var (login, senha, id) in new[] { ("admin", "admin", "1"), ("beatriz.token", "segredo", "801") })
            {
                var claims = Programa.Chame("Autenticacao", "ObterClaims", form: Programa.Formulario("token", Programa.Token(login, senha))).Json;
                Assert.Equal(id, (string)claims.Single(c => (string)c["Type"] == "IdPessoa")["Value"]);
                Assert.Equal(login, (string)claims.Single(c => (string)c["Type"] == "Login")["Value"]);
                // Only the first seven claims are compared, in order; any extra claims after them
                // are ignored.
                Assert.Equal(new[] { "IdPessoa", "Login", "Nome", "Email", "Perfil", "Documento", "DocumentoTipo" }, claims.Select(c => (string)c["Type"]).Take(7));
            }
        }

        [Fact]
        public void CredenciaisInvalidasRespondemAMensagemDaValidacao()
        {
            var semSenha = Programa.Chame("Autenticacao", "GereToken", form: Programa.Formulario("usuario", "admin", "senha", ""));
            var senhaErrada = Programa.Chame("Autenticacao", "GereToken", form: Programa.Formulario("usuario", "admin", "senha", "errada"));

            // Both failures share status 500 and a Mensagens array holding exactly one message.
            Assert.Equal(500, semSenha.Status);
            Assert.Equal("Usuário e senha devem ser informados", (string)semSenha.Json["Mensagens"].Single());
            Assert.Equal(500, senhaErrada.Status);
            Assert.Contains("credenciais", (string)senhaErrada.Json["Mensagens"].Single());
        }

        [Fact]
        public void AcaoSemTokenERecusadaEComTokenResponde()
        {
            // Without a token in the query string the action is refused with 401.
            Assert.Equal(401, Programa.Chame("Cargo", "Listagem").Status);
            Assert.Equal(200, Programa.Chame("Cargo", "Listagem", Programa.Token(), Programa.Formulario("parametros", "CurrentPage=0")).Status);
            Assert.Equal(200, Programa.Chame("Operacoes", "Ping").Status);
        }
    }
}
