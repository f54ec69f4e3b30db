/*
 * Checks the lists that front-end selectors read, and the catalog of audience filters. Each test
 * inserts rows tagged "Cqz" or "Fqz" with high ids, so they stand apart from data left by other
 * tests. The listings are called through Programa with a "parametros" form field in
 * "key=value(&)key=value" form. The tests assert which rows the filters, status checks and
 * language keep.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Newtonsoft.Json.Linq;
using Xunit;
using static Infra.Tests.ReferenciaTests;

namespace Infra.Tests
{
    /// <summary>
    /// As listas que os seletores do front end leem e o catálogo de filtros de público-alvo.
    /// </summary>
    public class ConsultasTests
    {
        /// <summary>
        /// Calls Listagem with the given parametros text and returns the chosen field of each item
        /// in "dados", in response order.
        /// </summary>
        private static string[] Nomes(string controlador, string token, string parametros, string campo = "nome") =>
            Programa.Chame(controlador, "Listagem", token, form: Programa.Formulario("parametros", parametros)).Json["dados"]
                .Select(d => (string)d[campo]).ToArray();

        [Fact]
        public void ListasDeConsultaRespondemAsLinhasQueOsFiltrosSelecionam()
        {
            var token = Programa.Token();
            var empresa = Empresa("Empresa Cqz 1");
            Empresa("Empresa Cqz 2");
            // The third company is created with status "Inativa", so it and its cost centre 9103
            // should stay out of the lists.
            var inativa = Empresa("Empresa Cqz 3", "Inativa");
            Sql("INSERT INTO CentroCusto (Id, IdEmpresa) VALUES (9101, @empresa), (9102, @empresa), (9103, @inativa);" +
                "INSERT INTO CentroCustoTraducao (IdCentroCusto, IdIdioma, Nome) VALUES (9101, 1, 'Centro Cqz 1'), (9102, 1, 'Centro Cqz 2'), (9103, 1, 'Centro Cqz 3');" +
                "INSERT INTO OrgaoResponsavel (Id, Codigo, Status) VALUES (9101, 1, 'Ativo'), (9102, 2, 'Ativo'), (9103, 3, 'Inativo');" +
                "INSERT INTO T_OrgaoResponsavelTraducao VALUES (9101, 1, 'Orgao Cqz 1'), (9102, 1, 'Orgao Cqz 2'), (9103, 1, 'Orgao Cqz 3');" +
                "INSERT INTO Pais (Id) VALUES (9101), (9102);" +
                "INSERT INTO T_PaisTraducao VALUES (9101, 1, 'Pais Cqz 1'), (9101, 2, 'Country Cqz 1'), (9102, 1, 'Pais Cqz 2');" +
                "INSERT INTO Estado (Id, Nome, IdPais) VALUES (9101, 'Estado Cqz 1', 9101), (9102, 'Estado Cqz 2', 9101), (9103, 'Estado Cqz 3', 9102);" +
                "INSERT INTO Cidade (Nome, IdEstado) VALUES ('Cidade Cqz 1', 9101), ('Cidade Cqz 2', 9101), ('Cidade Cqz 3', 9102), ('Cidade Cqz 4', 9103);" +
                "INSERT INTO Configuracao (Chave, Valor) VALUES ('ChaveCqz', 'valor Cqz');" +
                "INSERT INTO MenuSistemaItem (Id, Status) VALUES (9101, 'Ativo'), (9102, 'Ativo');" +
                "INSERT INTO MenuSistemaItemTraducao (Label, IdIdioma, IdMenuSistemaItem) VALUES ('Menu Cqz 1', 1, 9101), ('Menu Cqz 2', 1, 9102), ('Menu Cqz en', 2, 9102)",
                new { empresa, inativa });

            // Three companies match "cqz", but the total is 2, which excludes the inactive one.
            // With one item per page, page 2 holds the second match, so pages here count from 1.
            var pagina = Programa.Chame("Empresa", "Listagem", token, form: Programa.Formulario("parametros", "_termo=cqz(&)CurrentPage=2(&)ItemsPerPage=1")).Json;
            Assert.Equal(2, (int)pagina["paginacao"]["total_de_itens"]);
            Assert.Equal("Empresa Cqz 2", (string)pagina["dados"].Single()["nome"]);
            // Consulta is reached with GET and the id as a route value, not as a form field.
            Assert.Equal("Empresa Cqz 1", (string)Programa.Chame("Empresa", "Consulta", token, metodo: "GET", id: empresa.ToString()).Json["nome"]);
            Assert.Equal(new[] { "Centro Cqz 1", "Centro Cqz 2" }, Nomes("CentroCusto", token, "_termo=cqz"));
            // Orgao 9103 has status "Inativo" and is left out.
            Assert.Equal(new[] { "Orgao Cqz 1", "Orgao Cqz 2" }, Nomes("OrgaoResponsavel", token, "_termo=cqz"));
            // Country 9101 has a translation for language 1 and another for language 2, yet it
            // appears once, under its language-1 name.
            Assert.Equal(new[] { "Pais Cqz 1", "Pais Cqz 2" }, Nomes("Pais", token, "_termo=cqz"));
            // Only states of country 9101 are returned; state 9103 belongs to 9102.
            Assert.Equal(new[] { "Estado Cqz 1", "Estado Cqz 2" }, Nomes("Estado", token, "Pais=9101"));
            Assert.Equal(new[] { "Cidade Cqz 1", "Cidade Cqz 2" }, Nomes("Cidade", token, "Estado=9101(&)Pais=9101"));
            // These two lists come back fixed, with no parameters and no inserted rows.
            Assert.Equal(new[] { "Masculino", "Feminino" }, Nomes("Sexo", token, ""));
            Assert.Equal(new[] { "Administrador", "Usuário", "Usuário Externo" }, Nomes("PerfilDeUsuario", token, ""));

            Assert.Equal("valor Cqz", (string)Programa.Chame("Configuracao", "ObterValor", token, form: Programa.Formulario("chave", "ChaveCqz")).Json);
            // An unknown key yields a JSON null rather than an error status.
            Assert.Equal(JTokenType.Null, Programa.Chame("Configuracao", "ObterValor", token, form: Programa.Formulario("chave", "SemChaveCqz")).Json.Type);
            // Here the term goes as a plain form field with GET, and the language-2 label of menu
            // 9102 does not appear.
            var menu = Programa.Chame("MenuSistemaItem", "Listagem", token, form: Programa.Formulario("_termo", "cqz"), metodo: "GET").Json["dados"];
            Assert.Equal(new[] { "Menu Cqz 1", "Menu Cqz 2" }, menu.Select(m => (string)m["Titulo"]));
        }

        [Fact]
        public void CatalogoDeFiltrosDaUrlsNoHostChamadoQueRespondemComOsParametrosQueNomeia()
        {
            var token = Programa.Token();
            Sql("INSERT INTO Pais (Id) VALUES (9201), (9202); INSERT INTO T_PaisTraducao VALUES (9201, 1, 'Pais Fqz 1'), (9202, 1, 'Pais Fqz 2');" +
                "INSERT INTO Estado (Id, Nome, IdPais) VALUES (9201, 'Estado Fqz 1', 9201), (9202, 'Estado Fqz 2', 9202)");
            var catalogo = Programa.Chame("FiltroDePublicoAlvo", "Listagem", token, metodo: "GET").Json;
            var filtros = catalogo["filtros"];
            // Counts and group order are fixed by the application, independently of the rows
            // inserted above.
            Assert.Equal(16, filtros.Count());
            Assert.Equal(new[] { "Público-alvo", "Organização", "Diversos", "Usuários específicos" }, catalogo["grupos"].Select(g => (string)g["nome"]));
            // Every filter URL starts with the lowercase host and area of the request.
            Assert.All(filtros, f => Assert.StartsWith("http://127.0.0.1:8080/infra/", (string)f["url"]));

            var estado = filtros.Single(f => (string)f["identificador"] == "Estado");
            Assert.Equal("Estado", (string)estado["titulo"]);
            Assert.Equal("Nível de cargo", (string)filtros.Single(f => (string)f["identificador"] == "NivelDeCargo")["titulo"]);
            // A listagem que a URL nomeia, com os parâmetros com os nomes que o catálogo dá.
            var partes = new System.Uri((string)estado["url"]).Segments;
            var controlador = char.ToUpper(partes[2][0]) + partes[2].Substring(1).TrimEnd('/');
            // Each named parameter gets a value: "_termo" becomes "_termo=fqz" and any other
            // becomes name=9202, so ["_termo","Pais"] gives "_termo=fqz(&)Pais=9202".
            var parametros = string.Join("(&)", estado["parametros"].Select(p => (string)p == "_termo" ? "_termo=fqz" : p + "=9202"));
            Assert.Equal(new[] { "Estado Fqz 2" }, Nomes(controlador, token, parametros));
        }
    }
}
