using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    public class AutenticacaoTests
    {
        [Fact]
        public void GereTokenDevolveTokenComAsClaimsDoUsuario()
        {
            var token = Programa.Token();
            var claims = Programa.Chame("Autenticacao", "ObterClaims", form: Programa.Formulario("token", token)).Json;
            Assert.Contains(claims, c => (string)c["Type"] == "Login" && (string)c["Value"] == "admin");
            Assert.Contains(claims, c => (string)c["Type"] == "IdPessoa" && (string)c["Value"] == "1");
        }

        [Fact]
        public void SenhaVaziaResponde500ComAMensagemDaValidacao()
        {
            var resposta = Programa.Chame("Autenticacao", "GereToken", form: Programa.Formulario("usuario", "admin", "senha", ""));
            Assert.Equal(500, resposta.Status);
            Assert.Contains("Usuário e senha devem ser informados", resposta.Texto);
        }

        [Fact]
        public void AcaoSemTokenERecusadaEComTokenResponde()
        {
            Assert.Equal(401, Programa.Chame("Sexo", "Listagem").Status);
            var resposta = Programa.Chame("Sexo", "Listagem", Programa.Token());
            Assert.Equal(200, resposta.Status);
        }
    }
}
