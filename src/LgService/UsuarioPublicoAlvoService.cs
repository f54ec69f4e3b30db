/*
 * Maintains UsuarioPublicoAlvo rows, which link user ids to a target-audience id. It adds links in
 * partitions through SQL built with string.Format, through SqlBulkCopy or through the base class
 * bulk methods, closes links by setting DataFinal, and reads them back by audience. Batch size and
 * command timeout come from the QuantidadeInsercoesVisibilidade and TimeoutVisibilidade keys,
 * falling back to 3000 and 60 seconds. The staging path needs two calls in order:
 * AdicionarUsuariosTemporarioBulkDapper stores row ids under a Guid, then
 * FinalizarUsuariosComTabelaTemporarioDapper closes the matching rows and deletes that Guid's
 * staging rows.
 */
using LgModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Selsalio.Arquitetura.Model;
using Dapper;
using Selsalio.Arquitetura.Extensions;
using LgEspecificacoes;
using System.Configuration;
using Selsalio.Arquitetura.Interfaces;
using System.Data.SqlClient;
using System.Data;
using LgVModel;
using LgEntidades;

namespace LgService
{
    public class UsuarioPublicoAlvoService : LgFullService<UsuarioPublicoAlvo>
    {
        public void SalvarUnidadeDeTrabalho()
        {
            SaveChanges();
        }

        /// <summary>
        /// Flushes pending changes before each partition of 300, then inserts one row per item from
        /// dbo.Split, with server time as DataInicial and InseridoPorEspecifico 0. Ids are not
        /// checked against Usuario here. Example: ids 5 and 8 become the literal '5,8'.
        /// </summary>
        public void AdicionarUsuariosOld(IEnumerable<int> listaIds,
                                         int idPublicoAlvo,
                                         bool publicoEstaVinculadoAConteudo = false)
        {
            // The bool becomes 1 or 0 so it can be written straight into the SQL text.
            var vinculadoAConteudoBool = Convert.ToInt32(publicoEstaVinculadoAConteudo);
            var chaveBancoQtde = 300;

            var particoes = listaIds.Partition(chaveBancoQtde);
            foreach (var id in particoes)
            {
                SaveChanges();
                var stringIds = string.Join(",", id);

                const string insertSql = @"INSERT INTO UsuarioPublicoAlvo (IdUsuario, DataInicial, IdPublicoAlvo, VinculadoAConteudo,InseridoPorEspecifico)
                                        (SELECT Item, getdate(), {0}, {1}, 0  FROM dbo.Split ('{2}', ',')) ";
                var sqlComVariavelPreenchida = string.Format(insertSql, idPublicoAlvo, vinculadoAConteudoBool, stringIds);

                Repository.AddRangeSql(sqlComVariavelPreenchida);
            }
        }

        /// <summary>
        /// Inserts links only for ids whose Usuario row exists with a Status other than 'Demitido';
        /// other ids are skipped without error. One connection stays open for all partitions.
        /// </summary>
        public void AdicionarUsuarios(IEnumerable<int> listaIds,
                                        int idPublicoAlvo,
                                        bool publicoEstaVinculadoAConteudo = false)
        {

            #region Variaveis Config Inserir Usuario Visibilidade.

            string chave = "TimeoutVisibilidade";
            var valorConfiguracaoPorChaveTimeoutEspec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
            valorConfiguracaoPorChaveTimeoutEspec.DefineParameters(chave);

            int timeoutVisibilidade = 60;

            // int.TryParse sets the out value to 0 when it fails, so this reassignment is what
            // restores 60 when the key is missing or not a number.
            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveTimeoutEspec), out timeoutVisibilidade))
                timeoutVisibilidade = 60;


            chave = "QuantidadeInsercoesVisibilidade";
            // This is the same spec object, not a copy. Its parameter is replaced only after the
            // timeout lookup has run, so moving this before that lookup would make both reads use
            // the batch-size key.
            var valorConfiguracaoPorChaveEspec = valorConfiguracaoPorChaveTimeoutEspec;
            valorConfiguracaoPorChaveEspec.DefineParameters(chave);

            int chaveBancoQtde = 3000;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveEspec), out chaveBancoQtde))
                chaveBancoQtde = 3000;


            #endregion



            var vinculadoAConteudoBool = Convert.ToInt32(publicoEstaVinculadoAConteudo);

            // ConnectionStrings returns null for an unknown name, so a missing SQLServerConn entry
            // fails here with a NullReferenceException.
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            var sqlConnection = new SqlConnection(connectionString);
            var particoes = listaIds.Partition(chaveBancoQtde);

            try
            {
                sqlConnection.Open();
                foreach (var id in particoes)
                {
                    var stringIds = string.Join(",", id);
                    // Under the default ANSI_NULLS setting, a Usuario whose Status is NULL also
                    // fails the <> test and is left out.
                    const string insertSql = @" 
                                              INSERT INTO UsuarioPublicoAlvo(IdUsuario, DataInicial, IdPublicoAlvo, VinculadoAConteudo)
                                             (SELECT IdPessoa as IdUsuario, getdate() as DataInicial, {0} as IdPublicoAlvo, {1} as VinculadoAConteudo FROM Usuario WHERE Status <> 'Demitido' AND IdPessoa IN({2}) ) 
                                                 ";
                    string sqlComVariavelPreenchida = string.Format(insertSql, idPublicoAlvo, vinculadoAConteudoBool, stringIds);

                    // Each partition is one statement using the configured timeout in seconds. No
                    // transaction is opened here, so partitions that already ran stay inserted if
                    // a later one fails.
                    sqlConnection.Execute(sqlComVariavelPreenchida, commandTimeout: timeoutVisibilidade);

                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                sqlConnection.Close();
                // Callers receive a plain Exception carrying only the message; the original
                // exception type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// For each partition this builds UsuarioPublicoAlvo entities, hands them to AddRangeBulk
        /// and calls SaveChanges, so each partition is saved before the next is built. DataInicial
        /// comes from the application clock, not the server's getdate().
        /// </summary>
        public void AdicionarUsuariosBulk(IEnumerable<int> listaIds,
                                       int idPublicoAlvo,
                                       bool publicoEstaVinculadoAConteudo = false)
        {
            string chave = "QuantidadeInsercoesVisibilidade";
            var valorConfiguracaoPorChaveEspec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
            valorConfiguracaoPorChaveEspec.DefineParameters(chave);

            int chaveBancoQtde = 3000;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveEspec), out chaveBancoQtde))
                chaveBancoQtde = 3000;

            // Distinct runs before partitioning, so duplicates are removed across the whole list,
            // not just within one partition.
            var particoes = listaIds.Distinct().Partition(chaveBancoQtde);
            foreach (var particao in particoes)
            {
                var listaUsuarioPublicoAlvo = new List<UsuarioPublicoAlvo>();
                var listaIdsUsuarioPublicoAlvo = particao.Select(id => new UsuarioPublicoAlvo
                {
                    IdUsuario = id,
                    IdPublicoAlvo = idPublicoAlvo,
                    DataInicial = DateTime.Now,
                    VinculadoAConteudo = publicoEstaVinculadoAConteudo
                });

                listaUsuarioPublicoAlvo.AddRange(listaIdsUsuarioPublicoAlvo);
                AddRangeBulk(listaUsuarioPublicoAlvo.ToArray());
                SaveChanges();

            }
        }

        /// <summary>
        /// Writes the same kind of links as AdicionarUsuariosBulk, but through RepositorioBulkCopy
        /// on one open connection, with chaveBancoQtde as the flush size. Properties left unset
        /// follow the bulk row rules: DataFinal becomes NULL, the other bools 0 and
        /// PrazoVisibilidadeEmDias 0. Ids are not filtered by Usuario status.
        /// </summary>
        public void AdicionarUsuariosBulkDapper(IEnumerable<int> listaIds,
                                       int idPublicoAlvo,
                                       bool publicoEstaVinculadoAConteudo = false)
        {
            string chave = "QuantidadeInsercoesVisibilidade";
            var valorConfiguracaoPorChaveEspec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
            valorConfiguracaoPorChaveEspec.DefineParameters(chave);

            int chaveBancoQtde = 3000;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveEspec), out chaveBancoQtde))
                chaveBancoQtde = 3000;
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (var sqlConnection = new SqlConnection(connectionString))
            {
                try
                {
                    sqlConnection.Open();

                    var bulkCopy = new RepositorioBulkCopy(sqlConnection);
                    var distinct = listaIds.Distinct();
                    var listaIdsUsuarioPublicoAlvo = distinct
                        .Select(id => new UsuarioPublicoAlvoBulk
                        {
                            IdUsuario = id,
                            IdPublicoAlvo = idPublicoAlvo,
                            DataInicial = DateTime.Now,
                            VinculadoAConteudo = publicoEstaVinculadoAConteudo
                        }).ToList();

                    // Rows reach the table by column position, so the Map order on
                    // UsuarioPublicoAlvoBulk has to match UsuarioPublicoAlvo's columns.
                    bulkCopy.InsereOsDadosUtilizandoSqlBulkCopy(listaIdsUsuarioPublicoAlvo, "UsuarioPublicoAlvo", chaveBancoQtde);


                }
                finally
                {
                    sqlConnection.Close();

                }

            }
        }


        /// <summary>
        /// Stages row ids under one Guid in UsuarioPublicoAlvoTemporario for
        /// FinalizarUsuariosComTabelaTemporarioDapper. The Guid is stored as ToString() text, the
        /// 36-character hyphenated form, and the finalize and delete statements compare against the
        /// same form. Both calls must therefore receive the same Guid value.
        /// </summary>
        public void AdicionarUsuariosTemporarioBulkDapper(IEnumerable<long> listaIds,
                                       int idPublicoAlvo, string acao, Guid guid)
        {
            string chave = "QuantidadeInsercoesVisibilidade";
            var valorConfiguracaoPorChaveEspec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
            valorConfiguracaoPorChaveEspec.DefineParameters(chave);

            int chaveBancoQtde = 3000;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveEspec), out chaveBancoQtde))
                chaveBancoQtde = 3000;
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            using (var sqlConnection = new SqlConnection(connectionString))
            {
                try
                {
                    sqlConnection.Open();

                    var bulkCopy = new RepositorioBulkCopy(sqlConnection);
                    // Duplicate ids are dropped, so each id is staged once per Guid.
                    var distinct = listaIds.Distinct();
                    var listaIdsUsuarioPublicoAlvo = distinct
                    .Select(id => new UsuarioPublicoAlvoTemporarioBulk
                    {
                        Id = id,
                        Guid = guid.ToString()
                    }).ToList();

                    bulkCopy.InsereOsDadosUtilizandoSqlBulkCopy(listaIdsUsuarioPublicoAlvo, "UsuarioPublicoAlvoTemporario", chaveBancoQtde);

                }
                finally
                {
                    sqlConnection.Close();
                }

            }

        }

        /// <summary>
        /// Removes every staging row for the Guid on a new connection. A timeout of int.MaxValue
        /// seconds lets the delete run with effectively no limit.
        /// </summary>
        private void DeletarUsuariosTemporarioDapper(Guid guid, int idPublicoAlvo)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            using (var sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();

                using (var sqlCommand = sqlConnection.CreateCommand())
                {
                    const string deleteSql = @" delete UsuarioPublicoAlvoTemporario
                                                                where Guid = '{0}'
                                                          ";

                    var sql = string.Format(deleteSql, guid.ToString());
                    sqlCommand.CommandText = sql;
                    sqlCommand.CommandTimeout = int.MaxValue;
                    sqlCommand.ExecuteNonQuery();

                }

            }
        }

        /// <summary>
        /// Sets DataFinal to server time and clears FoiTratado and SeguirVisibilidade on links of
        /// idPublicoAlvo whose row Id, not IdUsuario, was staged under guid. The staging rows are
        /// deleted in finally even when the update throws, so a retry has to stage the ids again;
        /// an exception from that delete replaces one from the update.
        /// </summary>
        public void FinalizarUsuariosComTabelaTemporarioDapper(Guid guid, int idPublicoAlvo)
        {

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
            using (var sqlConnection = new SqlConnection(connectionString))
            {
                try
                {
                    sqlConnection.Open();
                    const string updateSql = @" UPDATE UPA
                                                        SET DataFinal = GETDATE(),
                                                            FoiTratado = 0,
                                                            SeguirVisibilidade = 0
	                                                        FROM  UsuarioPublicoAlvo UPA 
                                                        where  UPA.idPublicoAlvo = {1} 
                                                                               and EXISTS (SELECT Guid 
                                                                               FROM   UsuarioPublicoAlvoTemporario UPT
	                                                                               WHERE 
	                                                                               UPA.Id = UPT.Id AND
	                                                                               UPT.Guid = '{0}' 
)  
                                                          ";
                    // {0} takes the Guid text and {1} the audience id, matching the argument
                    // order.
                    string boundedSqlStatement = string.Format(updateSql, guid.ToString(), idPublicoAlvo);
                    sqlConnection.Execute(boundedSqlStatement);

                }
                finally
                {
                    sqlConnection.Close();
                    DeletarUsuariosTemporarioDapper(guid, idPublicoAlvo);

                }
            }
        }

        /// <summary>
        /// Closes links in partitions of 500 through Repository.UpdateRangeSql. With idPublicoAlvo
        /// above 0 the ids are user ids within that audience; with 0 or less they are
        /// UsuarioPublicoAlvo row ids. deveManterVisibilidade sets the new SeguirVisibilidade
        /// value.
        /// </summary>
        public void FinalizarUsuarios(IEnumerable<int> listaIds,
                                        int idPublicoAlvo = 0,
                                        bool deveManterVisibilidade = false)
        {
            // The joins keep a link only when its audience's Hierarquia is a prefix of the
            // Hierarquia of some audience the same user is linked to. Because LIKE X + '%' matches
            // X itself, the link's own row satisfies this whenever Hierarquia is not NULL, while a
            // NULL Hierarquia drops the row.
            string updateSql = @" UPDATE UPA 
                                                                    SET DataFinal = GETDATE(),
                                                                        FoiTratado = 0,
                                                                        SeguirVisibilidade =  {0} 
                                                                    FROM UsuarioPublicoAlvo UPA
                                                                    JOIN PublicoAlvo PA (NOLOCK) ON UPA.IdPublicoAlvo = PA.Id
                                                                    JOIN PublicoAlvo PA_Hierarquia (NOLOCK) ON PA_Hierarquia.Hierarquia LIKE (PA.Hierarquia + '%')
                                                                    JOIN UsuarioPublicoAlvo UPA2 ON UPA2.IdPublicoAlvo = PA_Hierarquia.Id AND UPA.IdUsuario = UPA2.IdUsuario 
                                                                  ";

            // Filled before the WHERE part is appended, because that text has its own {0} and {1}
            // placeholders for the ids and the audience.
            updateSql = string.Format(updateSql, deveManterVisibilidade ? "1" : "0");

            var particoes = listaIds.Partition(500);
            foreach (var particao in particoes)
            {
                var stringIds = string.Join(",", particao);

                var whereSql = string.Empty;

                if (idPublicoAlvo > 0)
                {
                    whereSql = @" WHERE UPA.IdPublicoAlvo = {1} AND UPA.IdUsuario IN (SELECT Item FROM dbo.Split ('{0}', ',')) ";
                }
                else
                {
                    whereSql = @" WHERE UPA.Id IN (SELECT Item FROM dbo.Split ('{0}', ',')) ";
                }

                // Appended in both branches, so rows already marked SeguirVisibilidade = 1 are
                // never touched by this method.
                whereSql += " AND UPA.SeguirVisibilidade = 0";

                // Example: ids 3 and 9 with idPublicoAlvo 12 give WHERE UPA.IdPublicoAlvo = 12 AND
                // UPA.IdUsuario IN (SELECT Item FROM dbo.Split ('3,9', ',')) AND
                // UPA.SeguirVisibilidade = 0. In the row-id branch {1} is not used.
                whereSql = string.Format(whereSql, stringIds, idPublicoAlvo);

                var sql = updateSql + whereSql;

                Repository.UpdateRangeSql(sql);

            }
        }

        /// <summary>
        /// Version for long ids, with partitions of 1000 on its own connection and no
        /// SeguirVisibilidade filter. With idPublicoAlvo above 0 only open links (DataFinal IS
        /// NULL) change, so already closed links keep their date. The row-id branch updates the
        /// listed rows in any state.
        /// </summary>
        public void FinalizarUsuariosInt64(IEnumerable<long> listaIds,
                                        int idPublicoAlvo = 0,
                                        bool deveManterVisibilidade = false)
        {
            string updateSql = @" UPDATE UsuarioPublicoAlvo
                                                                    SET DataFinal = GETDATE(),
                                                                        FoiTratado = 0,
                                                                        SeguirVisibilidade = {0} 
                                                                  ";

            updateSql = string.Format(updateSql, deveManterVisibilidade ? "1" : "0");

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            var sqlConnection = new SqlConnection(connectionString);

            var particoes = listaIds.Partition(1000);
            try
            {

                foreach (var particao in particoes)
                {
                    // A closed SqlConnection can be opened again, which lets the same instance
                    // serve every partition.
                    sqlConnection.Open();
                    var stringIds = string.Join(",", particao);

                    var whereSql = string.Empty;

                    if (idPublicoAlvo > 0)
                    {
                        whereSql = @" WHERE IdPublicoAlvo = {1} AND IdUsuario IN (SELECT Item FROM dbo.Split ('{0}', ',')) AND DataFinal IS NULL ";
                    }
                    else
                    {
                        whereSql = @" WHERE Id IN (SELECT Item FROM dbo.Split ('{0}', ','))";
                    }

                    whereSql = string.Format(whereSql, stringIds, idPublicoAlvo);

                    var sql = updateSql + whereSql;

                    sqlConnection.Execute(sql);
                    sqlConnection.Close();

                }
            }
            catch (Exception ex)
            {
                sqlConnection.Close();
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// Builds one entity per id with IdUsuario, IdPublicoAlvo, DataFinal from the application
        /// clock and SeguirVisibilidade. It passes all of them to UpdateRangeBulk in one call, with
        /// no partitioning or de-duplication.
        /// </summary>
        public void FinalizarUsuariosBulk(IEnumerable<int> listaIds,
                                  int idPublicoAlvo = 0,
                                  bool deveManterVisibilidade = false)
        {
            var usuariPublicoAlvo = listaIds.Select(id => new UsuarioPublicoAlvo
            {
                IdUsuario = id,
                IdPublicoAlvo = idPublicoAlvo,
                DataFinal = DateTime.Now,
                SeguirVisibilidade = deveManterVisibilidade
            });

            UpdateRangeBulk(usuariPublicoAlvo.ToArray());

        }

        /// <summary>
        /// Sets only DataFinal; FoiTratado and SeguirVisibilidade keep their values. With
        /// idPublicoAlvo above 0 it affects only open links with SeguirVisibilidade = 1, the rows
        /// FinalizarUsuarios leaves alone. With 0 or less the ids are row ids and no state filter
        /// applies.
        /// </summary>
        public void FinalizarUsuariosSeguirVisibilidade(IEnumerable<int> listaIds,
                                                        int idPublicoAlvo = 0)
        {
            const string updateSql = @" UPDATE UsuarioPublicoAlvo
                                                                    SET DataFinal = GETDATE() 
                                                                  ";

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            var sqlConnection = new SqlConnection(connectionString);

            var particoes = listaIds.Partition(1000);
            try
            {
                foreach (var particao in particoes)
                {
                    sqlConnection.Open();
                    var stringIds = string.Join(",", particao);

                    var whereSql = string.Empty;

                    if (idPublicoAlvo > 0)
                    {
                        whereSql = @" WHERE IdPublicoAlvo = {1} AND IdUsuario IN (SELECT Item FROM dbo.Split ('{0}', ',')) AND DataFinal IS NULL AND SeguirVisibilidade = 1";
                    }
                    else
                    {
                        whereSql = @" WHERE Id IN (SELECT Item FROM dbo.Split ('{0}', ','))";
                    }

                    whereSql = string.Format(whereSql, stringIds, idPublicoAlvo);

                    var sql = updateSql + whereSql;

                    sqlConnection.Execute(sql);
                    sqlConnection.Close();
                }

            }
            catch (Exception ex)
            {
                sqlConnection.Close();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same statements as FinalizarUsuariosSeguirVisibilidade, taking long ids; the partition
        /// size of 1000 and the per-partition open and close are the same.
        /// </summary>
        public void FinalizarUsuariosSeguirVisibilidadeInt64(IEnumerable<long> listaIds,
                                                        int idPublicoAlvo = 0)
        {
            const string updateSql = @" UPDATE UsuarioPublicoAlvo
                                                                    SET DataFinal = GETDATE() 
                                                                  ";

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            var sqlConnection = new SqlConnection(connectionString);

            var particoes = listaIds.Partition(1000);
            try
            {
                foreach (var particao in particoes)
                {
                    sqlConnection.Open();
                    var stringIds = string.Join(",", particao);

                    var whereSql = string.Empty;

                    if (idPublicoAlvo > 0)
                    {
                        whereSql = @" WHERE IdPublicoAlvo = {1} AND IdUsuario IN (SELECT Item FROM dbo.Split ('{0}', ',')) AND DataFinal IS NULL AND SeguirVisibilidade = 1";
                    }
                    else
                    {
                        whereSql = @" WHERE Id IN (SELECT Item FROM dbo.Split ('{0}', ','))";
                    }

                    whereSql = string.Format(whereSql, stringIds, idPublicoAlvo);

                    var sql = updateSql + whereSql;

                    sqlConnection.Execute(sql);
                    sqlConnection.Close();
                }

            }
            catch (Exception ex)
            {
                sqlConnection.Close();
                throw new Exception(ex.Message);
            }
        }

        public List<UsuarioPublicoAlvo> ObterVinculadosAoPublicoAlvo(List<int> listaIdsPublicoAlvo, LgPaginacao paginacao = null)
        {
            // A null paginacao falls back to PaginacaoPadrao.
            paginacao = paginacao ?? PaginacaoPadrao;

            var usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec = CreateSpec<UsuarioPublicoAlvoPorMultiplosPublicosAlvoSpec>();
            usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec.DefinaParametros(listaIdsPublicoAlvo);
            var usuariosPublicoAlvo = List(usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec, paginacao);

            return usuariosPublicoAlvo;
        }

        /// <summary>
        /// Returns (IdPublicoAlvo, link count) pairs, counted in memory after loading the links
        /// with PaginacaoMaxima. An empty id list returns an empty result without querying.
        /// Audiences with no links get no pair rather than a zero, and a null list makes Any throw
        /// ArgumentNullException.
        /// </summary>
        public List<KeyValuePair<int, int>> ObterQuantidadeVinculadosAoPublicoAlvo(List<int> listaIdsPublicoAlvo)
        {
            var quantidadeDisponibilizada = new List<KeyValuePair<int, int>>();
            if (listaIdsPublicoAlvo.Any())
            {
                var usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec = CreateSpec<UsuarioPublicoAlvoPorMultiplosPublicosAlvoSpec>();
                usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec.DefinaParametros(listaIdsPublicoAlvo);
                var usuariosPublicoAlvo = List(usuarioPublicoAlvoPorMultiplosPublicosAlvoSpec, PaginacaoMaxima);

                var usuariosPublicoAlvoPorIdPublicoAlvo = usuariosPublicoAlvo.GroupBy(usuarioPublicoAlvo => usuarioPublicoAlvo.IdPublicoAlvo);

                foreach (var usuarioPublicoAlvoPorIdPublicoAlvo in usuariosPublicoAlvoPorIdPublicoAlvo)
                {
                    var registroPublicoAlvo = new KeyValuePair<int, int>(usuarioPublicoAlvoPorIdPublicoAlvo.Key, usuarioPublicoAlvoPorIdPublicoAlvo.Count());
                    quantidadeDisponibilizada.Add(registroPublicoAlvo);
                }
            }
            return quantidadeDisponibilizada;
        }

        /// <summary>
        /// Pages through the links of one audience, filtered by termoUsuario.
        /// </summary>
        public List<VMUsuarioPublicoAlvoBasico> ObterUsuariosVinculadosAoPublicoAlvo(int idPublicoAlvo, string termoUsuario, LgPaginacao paginacao)
        {
            var usuarioModelPorPublicoAlvoPaginadoSpec = CreateSpec<UsuarioModelPorPublicoAlvoSpec>();
            usuarioModelPorPublicoAlvoPaginadoSpec.DefinaParametros(idPublicoAlvo, termoUsuario);
            var usuariosPublicoAlvo = ListSelect(usuarioModelPorPublicoAlvoPaginadoSpec, paginacao);
            foreach (var usuarioPublicoAlvo in usuariosPublicoAlvo)
            {
                // ToShortDateString follows the current thread culture, so this text changes with
                // the culture the call runs under.
                usuarioPublicoAlvo.DataInicialPublicoAlvo = usuarioPublicoAlvo.DataInicial.ToShortDateString();
            }

            return usuariosPublicoAlvo;
        }


        /// <summary>
        /// Performs the same insert as AdicionarUsuarios, with the same configuration keys,
        /// fallbacks and 'Demitido' filter, but opens and closes the connection around each
        /// partition.
        /// </summary>
        public void AtualizarIdsCursosVisiveis(IEnumerable<int> listaIds,
                                        int idPublicoAlvo,
                                        bool publicoEstaVinculadoAConteudo = false)
        {
            #region Variaveis Config Inserir Usuario Visibilidade.

            string chave = "TimeoutVisibilidade";
            var valorConfiguracaoPorChaveTimeoutEspec = CreateSpec<ValorConfiguracaoPorChaveSpec>();
            valorConfiguracaoPorChaveTimeoutEspec.DefineParameters(chave);

            int timeoutVisibilidade = 60;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveTimeoutEspec), out timeoutVisibilidade))
                timeoutVisibilidade = 60;


            chave = "QuantidadeInsercoesVisibilidade";
            var valorConfiguracaoPorChaveEspec = valorConfiguracaoPorChaveTimeoutEspec;
            valorConfiguracaoPorChaveEspec.DefineParameters(chave);

            int chaveBancoQtde = 3000;

            if (!int.TryParse(ConfiguracaoBancoService.FirstOrDefaultSelect(valorConfiguracaoPorChaveEspec), out chaveBancoQtde))
                chaveBancoQtde = 3000;


            #endregion



            var vinculadoAConteudoBool = Convert.ToInt32(publicoEstaVinculadoAConteudo);

            string connectionString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;

            var sqlConnection = new SqlConnection(connectionString);

            var particoes = listaIds.Partition(chaveBancoQtde);

            try
            {
                foreach (var id in particoes)
                {
                    var stringIds = string.Join(",", id);

                    sqlConnection.Open();
                    const string insertSql = @" 
                                              INSERT INTO UsuarioPublicoAlvo (IdUsuario, DataInicial, IdPublicoAlvo, VinculadoAConteudo)
                                             (SELECT IdPessoa as IdUsuario, getdate() as DataInicial, {0} as IdPublicoAlvo, {1} as VinculadoAConteudo FROM Usuario WHERE Status <> 'Demitido' AND IdPessoa IN({2}) ) 
                                                 ";
                    string sqlComVariavelPreenchida = string.Format(insertSql, idPublicoAlvo, vinculadoAConteudoBool, stringIds);
                    sqlConnection.Execute(sqlComVariavelPreenchida, commandTimeout: timeoutVisibilidade);
                    sqlConnection.Close();

                }

            }
            catch (Exception ex)
            {
                sqlConnection.Close();
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Copies a whole DataTable to tableName in one WriteToServer call, in batches of 50000
        /// rows with a 60-second timeout. The connection must already be open, and the table's
        /// column order must match the destination's.
        /// </summary>
        private void BulkCopy(SqlConnection sqlConnection, string tableName, DataTable dataTable)
        {
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConnection))
            {
                bulkCopy.DestinationTableName = tableName;
                bulkCopy.BatchSize = 50000;
                bulkCopy.BulkCopyTimeout = 60;
                bulkCopy.WriteToServer(dataTable);
            }
        }
    }
}
