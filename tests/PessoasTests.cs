/*
 * Seeds one fixed data set of countries, companies, positions, units and three people, then drives
 * the person listings with parameter strings joined by "(&)". Prepare runs the seed at most once
 * per process, guarded by a static flag. Rows that individual tests add stay in the database, and
 * later tests see them. Ids runs Prepare, calls a listing, asserts status 200 and returns the
 * sorted ids, so comparisons ignore result order.
 */
using System.Linq;
using Infra.Tests.Apoio;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// As buscas de pessoas (Usuario, UsuarioPublicoAlvo, Participacao, Aluno) sobre
    /// três pessoas em duas empresas, Ana gestora de Bruno e Carla sem posição e inativa.
    /// </summary>
    public class PessoasTests
    {
        /// <summary>
        /// Set once per process so the seed, with its fixed ids, is not inserted a second time.
        /// </summary>
        private static bool preparado;

        private static void Prepare()
        {
            if (preparado)
                return;
            // The flag is set before Execute, so if the inserts throw, later calls do not run them
            // again.
            preparado = true;
            // Ana (12001) is in Acme 12 with the Vendas/Gerente position and the Matriz unit in
            // Cidade 12A, Estado 12A. Bruno (12002) is in Beta 12 with the Filial unit in Cidade
            // 12B, Estado 12B. Both are in country 12001. Carla has no position, country or unit
            // and is Inativo. Bruno's hierarchy path puts him under Ana. The ids that the
            // responses return match IdPessoa.
            Programa.Execute(@"
INSERT INTO Pais (Id, CodigoIso) VALUES (12001, 'P12'); INSERT INTO T_PaisTraducao VALUES (12001, 1, 'País 12');
INSERT INTO Estado (Id, Nome, Sigla, IdPais) VALUES (12001, 'Estado 12A', 'EA', 12001), (12002, 'Estado 12B', 'EB', 12001);
INSERT INTO Cidade (Id, Nome, IdEstado) VALUES (12001, 'Cidade 12A', 12001), (12002, 'Cidade 12B', 12002);
INSERT INTO Empresa (Id, IdentificadorCliente, Status) VALUES (12001, 'E12A', 'Ativa'), (12002, 'E12B', 'Ativa');
INSERT INTO T_EmpresaTraducao VALUES (12001, 1, 'Acme 12'), (12002, 1, 'Beta 12');
INSERT INTO Departamento (Id, IdEmpresa) VALUES (12001, 12001), (12002, 12002);
INSERT INTO T_DepartamentoTraducao VALUES (12001, 1, 'Vendas 12'), (12002, 1, 'Compras 12');
INSERT INTO Cargo (Id, IdEmpresa, Ativo) VALUES (12001, 12001, 1), (12002, 12002, 1);
INSERT INTO T_CargoTraducao VALUES (12001, 1, 'Gerente 12'), (12002, 1, 'Analista 12');
INSERT INTO Posicao (Id, IdEmpresa, IdDepartamento, IdCargo) VALUES (12001, 12001, 12001, 12001), (12002, 12002, 12002, 12002);
INSERT INTO EmpresaUnidade (Id, IdEmpresa, IdCidade) VALUES (12001, 12001, 12001), (12002, 12002, 12002);
INSERT INTO T_EmpresaUnidadeTraducao VALUES (12001, 1, 'Matriz 12'), (12002, 1, 'Filial 12');
INSERT INTO Usuario (IdPessoa, IdPosicao, Nome, Login, Email, Sexo, Perfil, Matricula, IdPais, IdEmpresaUnidade, Documento, DocumentoTipo, Senha, Status) VALUES
    (12001, 12001, 'Ana Pessoas12', 'ana.p12', 'ana@p12', 'Feminino', 'Usuario', 'P12-001', 12001, 12001, '12000000001', 'Cpf', 'x', 'Ativo'),
    (12002, 12002, 'Bruno Pessoas12', 'bruno.p12', 'bruno@p12', 'Masculino', 'Usuario', 'P12-002', 12001, 12002, '12000000002', 'Cpf', 'x', 'Ativo'),
    (12003, NULL, 'Carla Pessoas12', 'carla.p12', 'carla@p12', 'Feminino', 'Usuario', 'P12-003', NULL, NULL, '12000000003', 'Cpf', 'x', 'Inativo');
INSERT INTO UsuarioHierarquiaLMS (IdUsuario, IdLiderImediato, Hierarquia) VALUES (12001, NULL, '/12001/'), (12002, 12001, '/12001/12002/'), (12003, NULL, '/12003/');");
        }

        /// <summary>
        /// The token defaults to Programa.Token() when none is given.
        /// </summary>
        private static int[] Ids(string controlador, string acao, string parametros, string token = null)
        {
            Prepare();
            var resposta = Programa.Chame(controlador, acao, token ?? Programa.Token(), Programa.Formulario("parametros", parametros));
            Assert.Equal(200, resposta.Status);
            return resposta.Json["dados"].Select(pessoa => (int)pessoa["Id"]).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void ListagemDePessoasFiltraPorEmpresaTermoEPagina()
        {
            // The order of the company ids in the filter does not matter.
            Assert.Equal(new[] { 12001, 12002 }, Ids("Usuario", "Listagem", "Empresa=12002,12001"));
            // Without StartAtZero, CurrentPage=2 at one item per page is the second person, Bruno.
            var pagina = Programa.Chame("Usuario", "Listagem", Programa.Token(), Programa.Formulario("parametros", "Empresa=12001,12002(&)ItemsPerPage=1(&)CurrentPage=2"));
            Assert.Equal(2, (int)pagina.Json["paginacao"]["total_de_itens"]);
            Assert.Equal(12002, (int)pagina.Json["dados"].Single()["Id"]);
            Assert.Equal("Beta 12", (string)pagina.Json["dados"].Single()["empresa"]);

            // The name match ignores case.
            Assert.Equal(new[] { 12001, 12002, 12003 }, Ids("Usuario", "Listagem", "_termo=PESSOAS12"));
            // Part of a login is enough: "bruno.p1" finds bruno.p12.
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "Listagem", "termo=bruno.p1"));
            // The full matrícula "p12-003" finds Carla, yet the partial "p12-00" on the next line
            // finds nobody.
            Assert.Equal(new[] { 12003 }, Ids("Usuario", "Listagem", "_termo=p12-003"));
            Assert.Empty(Ids("Usuario", "Listagem", "_termo=p12-00"));
            // Os acentos do termo saem antes da busca, e o banco compara sem acentos.
            Assert.Equal(new[] { 12001 }, Ids("Usuario", "Listagem", "_termo=Ána Pessoas12"));
            // José has no position, unit or country yet.
            Programa.Execute("INSERT INTO Usuario (IdPessoa, Nome, Login, Sexo, Perfil, Matricula, Documento, DocumentoTipo, Senha, Status) VALUES (12004, 'José Conceição', 'jc.p12', 'Masculino', 'Usuario', 'P12-004', '12000000004', 'Cpf', 'x', 'Ativo')");
            Assert.Equal(new[] { 12004 }, Ids("Usuario", "Listagem", "_termo=Conceição"));
            // Só com unidade (sem posição nem país), a pessoa traz o id da unidade.
            Programa.Execute("INSERT INTO EmpresaUnidade (Id, IdEmpresa) VALUES (12003, 12002); INSERT INTO T_EmpresaUnidadeTraducao VALUES (12003, 1, 'Anexo 12'); UPDATE Usuario SET IdEmpresaUnidade = 12003 WHERE IdPessoa = 12004");
            // The lowercase, unaccented "conceicao" still finds "Conceição".
            var jose = Programa.Chame("Usuario", "Listagem", Programa.Token(), Programa.Formulario("parametros", "_termo=conceicao")).Json["dados"].Single();
            Assert.Equal((12004, 12003, "Anexo 12"), ((int)jose["Id"], (int)jose["unidade_id"], (string)jose["unidade"]));
        }

        [Fact]
        public void FiltrosDaListagemEAsGradesDeIncluirEExcluir()
        {
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "Listagem", "Cargo=12002"));
            Assert.Equal(new[] { 12001 }, Ids("Usuario", "Listagem", "Departamento=12001"));
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "Listagem", "Unidade=12002"));
            Assert.Equal(new[] { 12001, 12002 }, Ids("Usuario", "Listagem", "Pais=12001"));
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "Listagem", "Estado=12002"));
            // Filters combine: Ana has Estado 12A but not Cidade 12B, and Bruno has neither.
            Assert.Empty(Ids("Usuario", "Listagem", "Estado=12001(&)Cidade=12002"));
            // Sexo=2 is expected to select Ana and Carla, who are both stored as 'Feminino'.
            Assert.Equal(new[] { 12001, 12003 }, Ids("Usuario", "Listagem", "_termo=pessoas12(&)Sexo=2"));
            // None of the three has a profile matching PerfilDeUsuario=1.
            Assert.Empty(Ids("Usuario", "Listagem", "_termo=pessoas12(&)PerfilDeUsuario=1"));
            Assert.Equal(new[] { 12003 }, Ids("Usuario", "Listagem", "_termo=pessoas12(&)status_usuario=Inativo"));
            Assert.Equal(new[] { 12001, 12002 }, Ids("Usuario", "Listagem", "_termo=pessoas12(&)somenteAtivos=true"));

            // On the plain listing, both the included and the excluded ids are left out.
            Assert.Equal(new[] { 12003 }, Ids("Usuario", "Listagem", "_termo=pessoas12(&)UsuarioIncluir=12001(&)UsuarioExcluir=12002"));
            // Each grid leaves out only the ids given for the opposite grid.
            Assert.Equal(new[] { 12001, 12003 }, Ids("Usuario", "ListagemUsuariosIncluir", "_termo=pessoas12(&)UsuarioIncluir=12001(&)UsuarioExcluir=12002"));
            Assert.Equal(new[] { 12002, 12003 }, Ids("Usuario", "ListagemUsuariosExcluir", "_termo=pessoas12(&)UsuarioIncluir=12001(&)UsuarioExcluir=12002"));
        }

        [Fact]
        public void EquipeDoGestorListaOSubordinado()
        {
            Prepare();
            // With no idDoGestor, the manager is the user behind Ana's token, and the result
            // includes Ana herself.
            Assert.Equal(new[] { 12001, 12002 }, Ids("Usuario", "ListagemUsuariosDosGestores", "_termo=", Programa.Token("ana.p12", "x")));
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "ListagemUsuariosDosGestores", "idDoGestor=12001(&)_termo=bruno"));
            // A person's own hierarchy lists that person.
            Assert.Equal(new[] { 12002 }, Ids("Usuario", "ListagemUsuariosDosGestores", "idDoGestor=12002"));
            // Só ativos: Carla, inativa, fica fora da própria hierarquia.
            Assert.Empty(Ids("Usuario", "ListagemUsuariosDosGestores", "idDoGestor=12003"));
        }

        [Fact]
        public void MembrosDoPublicoAlvoSemOsQueSairam()
        {
            Prepare();
            // Bruno's membership has a DataFinal, so he has left.
            Programa.Execute(@"INSERT INTO PublicoAlvo (Id, IdentificadorCliente, Ativo, Visivel, Tipo) VALUES (12001, 'PA12', 1, 1, 1);
INSERT INTO UsuarioPublicoAlvo (IdUsuario, IdPublicoAlvo, DataInicial, DataFinal) VALUES (12001, 12001, '2026-01-01', NULL), (12003, 12001, '2026-01-02', NULL), (12002, 12001, '2026-01-03', '2026-02-01')");

            var membros = Programa.Chame("UsuarioPublicoAlvo", "ListagemUsuarios", Programa.Token(), Programa.Formulario("idPublicoAlvo", "12001", "termoUsuario", "")).Json;
            // The expected order puts the later DataInicial first. Carla has no position, so her
            // company comes back empty.
            Assert.Equal(new[] { 12003, 12001 }, membros["dados"].Select(m => (int)m["Id"]));
            Assert.Equal(new[] { "", "Acme 12" }, membros["dados"].Select(m => (string)m["empresa"]));
            var porNome = Programa.Chame("UsuarioPublicoAlvo", "ListagemUsuarios", Programa.Token(), Programa.Formulario("idPublicoAlvo", "12001", "termoUsuario", "ANA")).Json;
            Assert.Equal(12001, (int)porNome["dados"].Single()["Id"]);
        }

        [Fact]
        public void ParticipantesDoConteudoPeloHistorico()
        {
            Prepare();
            // Two people watched video 12001, and Carla read an article with the same identifier.
            Programa.Execute(@"INSERT INTO HistoricoLancamentos (Identificador, Acao, DataTurma, IdUsuario) VALUES
    (12001, 'AssistirVideo', '2026-03-01', 12001), (12001, 'AssistirVideo', '2026-03-05', 12002), (12001, 'LerArtigo', '2026-03-05', 12003);
INSERT INTO UsuarioLogadoPodeVer (IdUsuarioLogado, IdUsuario) VALUES (1, 12002);");

            Assert.Equal(new[] { 12001, 12002 }, Ids("Participacao", "ListagemParticipantes", "tipoConteudo=AssistirVideo(&)idConteudo=12001"));
            // The numeric tipoConteudo is expected to select Carla's LerArtigo row.
            Assert.Equal(new[] { 12003 }, Ids("Participacao", "ListagemParticipantes", "tipoConteudo=2(&)idConteudo=12001"));
            // As an admin with idUsuarioLogado=1, only people listed for user 1 in
            // UsuarioLogadoPodeVer remain, which is Bruno.
            Assert.Equal(new[] { 12002 }, Ids("Participacao", "ListagemParticipantes", "tipoConteudo=AssistirVideo(&)idConteudo=12001(&)idUsuarioLogado=1(&)ehAdmin=true"));
            // DataTurma must be on or after 2026-03-03, which drops Ana's March 1 row.
            Assert.Equal(new[] { 12002 }, Ids("Participacao", "ListagemParticipantes", "tipoConteudo=AssistirVideo(&)idConteudo=12001(&)periodoRealizacaoInicial=2026-03-03"));
        }

        [Fact]
        public void AlunosPorNomeEPessoas()
        {
            Prepare();
            // Each person gets one role and one Aluno row, and the role id matches the person id.
            Programa.Execute("INSERT INTO PapelUsuario (Id, IdUsuario) VALUES (12001, 12001), (12002, 12002), (12003, 12003); INSERT INTO Aluno (IdPapel, IdUsuario) VALUES (12001, 12001), (12002, 12002), (12003, 12003)");

            // This action reads its filters as separate form fields rather than one parametros
            // string. CurrentPage=1 here is the first page.
            var alunos = Programa.Chame("Aluno", "Listagem", Programa.Token(), Programa.Formulario("nome", "PESSOAS12", "ItemsPerPage", "2", "CurrentPage", "1")).Json;
            Assert.Equal(3, (int)alunos["paginacao"]["total_de_itens"]);
            Assert.Equal(new[] { "Ana Pessoas12", "Bruno Pessoas12" }, alunos["dados"].Select(a => (string)a["nome"]));
            Assert.Equal("Beta 12", (string)alunos["dados"][1]["posicao"]["empresa"]);
            var porId = Programa.Chame("Aluno", "Listagem", Programa.Token(), Programa.Formulario("idUsuario", "12003")).Json;
            Assert.Equal(12003, (int)porId["dados"].Single()["Id"]);
        }
    }
}
