// Stand-in for System.Data.SqlClient.SqlBulkCopy over SQLite: WriteToServer(DataTable) inserts the
// rows into DestinationTableName on the SqlConnection stand-in's SQLite file, each BatchSize rows
// (all of them when 0) in one transaction. Columns go by name when every column of the DataTable
// names a column of the table (the program's DataTables do), else by position, as SqlBulkCopy
// does without ColumnMappings.
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;

namespace System.Data.SqlClient
{
    public sealed class SqlBulkCopy : IDisposable
    {
        private readonly SqlConnection _connection;

        public SqlBulkCopy(SqlConnection connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public string DestinationTableName { get; set; }

        /// <summary>Rows per transaction; 0 = all rows in one.</summary>
        public int BatchSize { get; set; }

        /// <summary>Seconds; 0 = no limit.</summary>
        public int BulkCopyTimeout { get; set; } = 30;

        public void WriteToServer(DataTable table)
        {
            if (table == null) throw new ArgumentNullException(nameof(table));
            if (string.IsNullOrWhiteSpace(DestinationTableName))
                throw new InvalidOperationException("The DestinationTableName property must be set before calling this method.");

            var conexao = _connection.Sqlite;
            var tabela = DestinationTableName.Trim().Trim('[', ']');
            var colunasDoDestino = ColunasDe(conexao, tabela);
            if (colunasDoDestino.Count == 0)
                throw new InvalidOperationException("Cannot access destination table '" + DestinationTableName + "'.");

            var origem = table.Columns.Cast<DataColumn>().ToList();
            // SqlBulkCopy without ColumnMappings maps columns by ordinal and never by name; this
            // stub maps by name whenever every source name exists in the table, so the two agree
            // only when the source columns follow the destination's order.
            var porNome = origem.All(c => colunasDoDestino.Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase));
            if (!porNome && origem.Count > colunasDoDestino.Count)
                throw new InvalidOperationException("The given ColumnMapping does not match up with any column in the source or destination.");
            var destino = origem.Select((c, i) => porNome ? c.ColumnName : colunasDoDestino[i]).ToList();

            var sql = "INSERT INTO \"" + tabela.Replace("\"", "\"\"") + "\" ("
                + string.Join(", ", destino.Select(c => "\"" + c.Replace("\"", "\"\"") + "\""))
                + ") VALUES ("
                + string.Join(", ", destino.Select((c, i) => "@c" + i.ToString(CultureInfo.InvariantCulture)))
                + ")";

            var linhas = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            var lote = BatchSize > 0 ? BatchSize : Math.Max(linhas.Count, 1);
            for (var inicio = 0; inicio < linhas.Count; inicio += lote)
            {
                using (var transacao = conexao.BeginTransaction())
                using (var comando = new SQLiteCommand(sql, conexao, transacao))
                {
                    comando.CommandTimeout = SqlCommand.TempoLimite(BulkCopyTimeout);
                    var parametros = origem.Select((c, i) => new SQLiteParameter("@c" + i.ToString(CultureInfo.InvariantCulture))).ToList();
                    comando.Parameters.AddRange(parametros.ToArray());
                    foreach (var linha in linhas.Skip(inicio).Take(lote))
                    {
                        for (var i = 0; i < origem.Count; i++)
                            parametros[i].Value = linha[origem[i]] ?? DBNull.Value;
                        comando.ExecuteNonQuery();
                    }
                    transacao.Commit();
                }
            }
        }

        private static List<string> ColunasDe(SQLiteConnection conexao, string tabela)
        {
            var colunas = new List<string>();
            using (var comando = new SQLiteCommand("SELECT name FROM pragma_table_info(@tabela) ORDER BY cid", conexao))
            {
                comando.Parameters.AddWithValue("@tabela", tabela);
                using (var leitor = comando.ExecuteReader())
                    while (leitor.Read()) colunas.Add(leitor.GetString(0));
            }
            return colunas;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
