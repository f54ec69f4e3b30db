/*
 * Runs the T-SQL the application sends to the database against the database file the program
 * builds for the run. The test checks a stored procedure call, TOP and NOLOCK queries and a bulk
 * insert. It opens the connection class the application itself uses, so every query goes through
 * the same driver as the code under test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Dapper;
using Infra.Tests.Apoio;
using LgService;
using Selsalio.Arquitetura.Services;
using Xunit;

namespace Infra.Tests
{
    /// <summary>
    /// O T-SQL que o código manda ao banco (procedimentos, TOP, cópia em massa) roda sobre o
    /// arquivo SQLite que o programa cria do zero.
    /// </summary>
    public class BancoTests
    {
        [Fact]
        public void ProcedimentoConsultaECopiaEmMassaRodamNoArquivoNovo()
        {
            // Seeds a cargo and its translation, which the procedure call below is expected to
            // write into T_CargoTraducao.
            Programa.Execute("INSERT INTO Cargo (Id, IdEmpresa, Ativo) VALUES (701, 1, 1); INSERT INTO CargoTraducao (IdCargo, IdIdioma, Nome) VALUES (701, 1, 'Cargo do procedimento')");

            new LgRepository().ExecuteProcedure("EXEC PROC_T_CargoTraducao 701");

            // O SqlConnection que o código usa (o do programa) abre sobre o mesmo arquivo.
            var tipoDaConexao = typeof(RepositorioBulkCopy).GetConstructors()[0].GetParameters()[0].ParameterType;
            // The connection type is the first constructor parameter of RepositorioBulkCopy, and
            // it is opened with the program's own connection string.
            using (var conexao = (System.Data.Common.DbConnection)Activator.CreateInstance(tipoDaConexao, ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString))
            {
                conexao.Open();
                // Reads a value the fresh database already holds, since this test inserts no
                // Configuracao row.
                Assert.Equal("60", conexao.Query<string>("SELECT TOP 1 Valor FROM Configuracao WHERE Chave = @chave", new { chave = "TimeoutVisibilidade" }).Single());
                // Shows that the procedure run above has written the cargo's name into
                // T_CargoTraducao.
                Assert.Equal(new[] { "Cargo do procedimento" }, conexao.Query<string>("SELECT TOP 1 Nome FROM T_CargoTraducao (NOLOCK) WHERE IdCargo = @id AND IdIdioma = 1", new { id = 701 }));

                // Three rows for one group are bulk-inserted through the repository's own method,
                // and the COUNT below expects all three with an empty DataFinal.
                var membros = new List<UsuarioPublicoAlvoBulk>
                {
                    new UsuarioPublicoAlvoBulk { IdUsuario = 1, IdPublicoAlvo = 702, DataInicial = DateTime.Now },
                    new UsuarioPublicoAlvoBulk { IdUsuario = 2, IdPublicoAlvo = 702, DataInicial = DateTime.Now },
                    new UsuarioPublicoAlvoBulk { IdUsuario = 3, IdPublicoAlvo = 702, DataInicial = DateTime.Now }
                };
                ((dynamic)Activator.CreateInstance(typeof(RepositorioBulkCopy), conexao)).InsereOsDadosUtilizandoSqlBulkCopy(membros, "UsuarioPublicoAlvo", 2);

                Assert.Equal(3, conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM UsuarioPublicoAlvo WHERE IdPublicoAlvo = 702 AND DataFinal IS NULL"));
            }
        }
    }
}
