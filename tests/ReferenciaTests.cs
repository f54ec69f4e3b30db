/*
 * Ciclo runs one shared sequence for a controller: create, list by page, read, rename, validate,
 * refuse removal of a referenced row, and remove an unreferenced one. It is driven by the action
 * names, the removal key, a SQL statement that makes the first row referenced elsewhere, and the
 * expected validation message. It returns the token and the ids, so the Departamento test can go
 * on to its tree and audit checks. Company names and search terms come from the controller name,
 * so the term filter finds only that run's rows.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using Infra.Tests.Apoio;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// Cargo, NivelDeCargo, Departamento e Unidade: criar, listar, consultar, renomear, validar e
    /// remover, cada um numa empresa própria (mais uma inativa, que a pessoa não vê).
    /// </summary>
    public class ReferenciaTests
    {
        /// <summary>Executa SQL no banco do programa e devolve o primeiro valor.</summary>
        internal static int Sql(string sql, object parametros = null) => Programa.Valor<int>(sql, parametros);

        /// <summary>
        /// Inserts the company and its translation, then reads the id back by IdentificadorCliente.
        /// </summary>
        internal static int Empresa(string nome, string status = "Ativa") =>
            Sql("INSERT INTO Empresa (IdentificadorCliente, Status) VALUES (@nome, @status);" +
                "INSERT INTO T_EmpresaTraducao (IdEmpresa, IdIdioma, Nome) SELECT Id, 1, @nome FROM Empresa WHERE IdentificadorCliente = @nome;" +
                "SELECT Id FROM Empresa WHERE IdentificadorCliente = @nome", new { nome, status });

        /// <summary>
        /// Sends the filters as the single parametros form field.
        /// </summary>
        private static JToken Lista(string controlador, string acao, string token, string parametros) =>
            Programa.Chame(controlador, acao, token, form: Programa.Formulario("parametros", parametros)).Json;

        /// <summary>
        /// O ciclo comum; devolve o token, a empresa, a linha renomeada (que outra tabela cita) e a removida.
        /// semNomeNoIdioma, quando dado, deixa a primeira linha sem nome no idioma corrente antes de renomeá-la.
        /// </summary>
        private static (string token, int empresa, int um, int dois) Ciclo(string controlador, string listagem, string remover,
            string chaveRemover, string referencia, string mensagemDeValidacao, string semNomeNoIdioma = null)
        {
            var token = Programa.Token();
            var termo = "Rfz" + controlador;
            var empresa = Empresa("Empresa " + termo);
            // The JSON body is built by string interpolation, and the new id is read from "id".
            int Cria(int idEmpresa, string nome) =>
                (int)Programa.Chame(controlador, "Cadastro", token, json: $"{{\"nome\":\"{nome}\",\"empresa_id\":{idEmpresa}}}").Json.SelectToken("id");
            var um = Cria(empresa, termo + " 1");
            var dois = Cria(empresa, termo + " 2");
            // A row in an inactive company. The term-only total below must stay at 2, not 3.
            Cria(Empresa("Inativa " + termo, "Inativa"), termo + " Oculto");

            // The term is sent in lowercase. Page 2 at one item per page must return dois, the
            // second row created.
            var pagina = Lista(controlador, listagem, token, $"_termo={termo.ToLower()}(&)Empresa={empresa}(&)CurrentPage=2(&)ItemsPerPage=1");
            Assert.Equal(2, (int)pagina["paginacao"]["total_de_itens"]);
            Assert.Equal(dois, (int)pagina["dados"].Single()["Id"]);
            Assert.Equal(2, (int)Lista(controlador, listagem, token, "_termo=" + termo)["paginacao"]["total_de_itens"]);
            Assert.Equal(termo + " 1", (string)Programa.Chame(controlador, "Consulta", token, metodo: "GET", id: um.ToString()).Json["nome"]);

            // When given, the SQL takes away the first row's name in the current language before
            // the rename, and the renamed row must still be found by its new name.
            if (semNomeNoIdioma != null)
                Programa.Execute(semNomeNoIdioma, new { id = um });
            Programa.Chame(controlador, "Edicao", token, json: $"{{\"Id\":{um},\"nome\":\"{termo} Renomeado\",\"empresa_id\":{empresa}}}");
            Assert.Equal(um, (int)Lista(controlador, listagem, token, $"_termo={termo} Renomeado")["dados"].Single()["Id"]);

            // An empty name and company 0 must give status 500 with the controller's validation
            // message.
            var invalido = Programa.Chame(controlador, "Cadastro", token, json: "{\"nome\":\"\",\"empresa_id\":0}");
            Assert.Equal(500, invalido.Status);
            Assert.Contains(mensagemDeValidacao, invalido.Texto);

            // The SQL makes the first row referenced elsewhere; the returned value is ignored.
            Sql(referencia, new { id = um });
            var recusa = Programa.Chame(controlador, remover, token, json: $"{{\"{chaveRemover}\":{um}}}");
            Assert.Equal(500, recusa.Status);
            // "excluíd" matches both the masculine and the feminine word endings.
            Assert.Contains("não pode ser excluíd", recusa.Texto);
            Assert.Equal(200, Programa.Chame(controlador, remover, token, json: $"{{\"{chaveRemover}\":{dois}}}").Status);
            // Only the first, referenced row remains.
            Assert.Equal(new[] { um }, Lista(controlador, listagem, token, "Empresa=" + empresa)["dados"].Select(d => (int)d["Id"]));
            return (token, empresa, um, dois);
        }

        /// <summary>
        /// For Cargo, CargoCompetencia references the row and CargoTraducao holds the name.
        /// </summary>
        [Fact]
        public void Cargo() =>
            Ciclo("Cargo", "Listagem", "Deletar", "idCargo", "INSERT INTO CargoCompetencia (IdCargo) VALUES (@id)", "Registro 0 não encontrado",
                "UPDATE CargoTraducao SET IdIdioma = 2 WHERE IdCargo = @id");

        /// <summary>
        /// Cargo.IdEmpresaCargoNivel references the level, and there is no step that removes the
        /// name.
        /// </summary>
        [Fact]
        public void NivelDeCargo() =>
            Ciclo("NivelDeCargo", "Listagem", "Remocao", "id", "INSERT INTO Cargo (IdEmpresa, IdEmpresaCargoNivel) VALUES (0, @id)", "O valor deve ser maior que zero");

        [Fact]
        public void Unidade() =>
            Ciclo("Unidade", "Listagem", "Deletar", "idUnidade", "INSERT INTO OrcamentoPerfil (IdEmpresaUnidade) VALUES (@id)", "Registro 0 não encontrado",
                "UPDATE EmpresaUnidadeTraducao SET IdIdioma = 2 WHERE IdEmpresaUnidade = @id");

        [Fact]
        public void DepartamentoComArvoreAuditoriaECorpoVazio()
        {
            // The paged list here is ListagemPaginada, because Listagem returns a tree.
            var (token, empresa, um, dois) = Ciclo("Departamento", "ListagemPaginada", "Remocao", "id",
                "INSERT INTO Diretorias (IdDepartamento, IdDiretoria) VALUES (@id, 1)", "Registro 0 não encontrado");

            var arvore = Programa.Chame("Departamento", "Listagem", token, form: Programa.Formulario("parametros", "Empresa=" + empresa)).Json;
            // The company appears in the tree as a node whose id is the negated company id, and it
            // is the parent of the department.
            Assert.Equal(-empresa, (int)arvore.Single(no => (int)no["Id"] == um)["pai"]);
            Assert.Equal("Empresa RfzDepartamento", (string)arvore.Single(no => (int)no["Id"] == -empresa)["nome"]);

            // One edit row for um and one removal row for dois make 2.
            Assert.Equal(2, Sql("SELECT count(*) FROM AuditoriaSistema WHERE TipoConteudo = @tipo AND ((IdConteudo = @um AND Acao = @edicao) OR (IdConteudo = @dois AND Acao = @exclusao))",
                new { tipo = (int)TipoConteudoAuditado.Departamento, um, dois, edicao = (int)AcoesAuditoria.Edicao, exclusao = (int)AcoesAuditoria.Exclusao }));
            // A body of "null" still returns a JSON object with a hierarquia key.
            Assert.NotNull(Programa.Chame("Departamento", "Cadastro", token, json: "null").Json["hierarquia"]);
            Assert.Contains("Este departamento já está sendo usado", Programa.Chame("Departamento", "Remocao", token, json: $"{{\"id\":{um}}}").Texto);
        }
    }
}
