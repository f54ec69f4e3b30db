/*
 * Runs three end-to-end checks through Programa, each sending one controller action with a token
 * and form and then reading the response status and JSON. The checks cover page numbering on a
 * states listing, names supplied for a service that has no table, and the response for a failure
 * that is not a validation error.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// O framework que o primeiro commit não trazia: paginação das especificações, dependências
    /// dos serviços respondidas pelo proxy, JSON das respostas e das falhas.
    /// </summary>
    public class FrameworkTests
    {
        [Fact]
        public void ListagemPaginadaTrazAPaginaPedidaEOTotal()
        {
            // Creates one country, 901, with three states, so that a two-per-page listing spans
            // two pages.
            Programa.Execute("INSERT INTO Pais (Id, CodigoIso) VALUES (901, 'ZZ'); INSERT INTO T_PaisTraducao (IdPais, IdIdioma, Nome) VALUES (901, 1, 'País Z'); INSERT INTO Estado (Nome, Sigla, IdPais) VALUES ('Estado A', 'EA', 901), ('Estado B', 'EB', 901), ('Estado C', 'EC', 901)");

            // With StartAtZero=true, CurrentPage=1 means the second page. At two items per page
            // over three states, that page holds only the third state.
            var resposta = Programa.Chame("Estado", "Listagem", Programa.Token(), Programa.Formulario("parametros", "Pais=901(&)ItemsPerPage=2(&)CurrentPage=1(&)StartAtZero=true"));

            Assert.Equal(new[] { "Estado C" }, resposta.Json["dados"].Select(e => (string)e["nome"]));
            Assert.Equal(3, (int)resposta.Json["paginacao"]["total_de_itens"]);
            Assert.Equal(2, (int)resposta.Json["paginacao"]["paginas"]);
        }

        [Fact]
        public void ServicoSemEntidadeRecebeATraducaoDoProxy()
        {
            var resposta = Programa.Chame("Sexo", "Listagem", Programa.Token());

            Assert.Equal(new[] { "Masculino", "Feminino" }, resposta.Json["dados"].Select(s => (string)s["nome"]));
        }

        [Fact]
        public void FalhaQueNaoEDeValidacaoResponde500ComAMensagemDaRaiz()
        {
            // No token is sent, and the form carries a string that cannot be read as a token.
            var resposta = Programa.Chame("Autenticacao", "ObterClaims", form: Programa.Formulario("token", "nao-e-um-token"));

            Assert.Equal(500, resposta.Status);
            // The failure comes back as a serialized pair. Item1 is expected to be true, and Item2
            // carries the message of the root exception.
            Assert.True((bool)resposta.Json["Item1"]);
            Assert.Contains("IDX12709", (string)resposta.Json["Item2"]);
        }
    }
}
