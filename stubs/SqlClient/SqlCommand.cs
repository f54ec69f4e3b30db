// Stand-in for System.Data.SqlClient.SqlCommand over SQLite: the command text is T-SQL, written
// for SQL Server; it is translated (TSqlParaSQLite, only the forms the program's SQL uses) and run
// by System.Data.SQLite on the connection's SQLite file. "EXEC PROC_x args" runs the procedure's
// body from db/procs/PROC_x.sql with the arguments bound as @p1, @p2, ...
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using selsalio.infraestrutura.Persistencia.EF;

namespace System.Data.SqlClient
{
    public sealed class SqlCommand : DbCommand
    {
        // Holds the parameters (Dapper adds them through CreateParameter) and runs the translated text.
        private readonly SQLiteCommand _sqlite = new SQLiteCommand();
        private SqlConnection _connection;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            _connection = connection;
        }

        internal SqlCommand()
        {
        }

        public override string CommandText { get; set; } = string.Empty;

        /// <summary>Seconds; 0 means no limit, as in SqlClient.</summary>
        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set => _connection = (SqlConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => _sqlite.Parameters;

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() => _sqlite.Cancel();

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => _sqlite.CreateParameter();

        public override int ExecuteNonQuery()
        {
            var partes = Traduzir();
            var linhas = 0;
            foreach (var parte in partes)
            {
                linhas += parte.Procedimento != null
                    ? ExecutarProcedimento(parte)
                    : Preparar(parte.Sql).ExecuteNonQuery();
            }
            return linhas;
        }

        public override object ExecuteScalar() => Preparar(SemProcedimentos()).ExecuteScalar();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Preparar(SemProcedimentos()).ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing) _sqlite.Dispose();
            base.Dispose(disposing);
        }

        private List<TSqlParaSQLite.Parte> Traduzir()
        {
            // Only CommandType.Text runs; SqlCommand also runs CommandType.StoredProcedure, which
            // throws NotSupportedException here, so procedures are reached only through EXEC in
            // the text.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("The SQLite stand-in runs CommandType.Text only.");
            if (_connection == null)
                throw new InvalidOperationException("ExecuteNonQuery: Connection property has not been initialized.");
            return TSqlParaSQLite.Traduzir(CommandText);
        }

        /// <summary>The translated text as one batch; EXEC runs only through ExecuteNonQuery.</summary>
        private string SemProcedimentos()
        {
            var partes = Traduzir();
            // ExecuteScalar and the readers refuse EXEC here, while SqlCommand returns a
            // procedure's result sets and first value through them.
            if (partes.Any(p => p.Procedimento != null))
                throw new NotSupportedException("The SQLite stand-in runs EXEC only through ExecuteNonQuery.");
            return string.Join(";\n", partes.Select(p => p.Sql));
        }

        private SQLiteCommand Preparar(string sql)
        {
            _sqlite.Connection = _connection.Sqlite;
            _sqlite.Transaction = DbTransaction as SQLiteTransaction;
            _sqlite.CommandTimeout = TempoLimite(CommandTimeout);
            _sqlite.CommandText = sql;
            return _sqlite;
        }

        /// <summary>System.Data.SQLite multiplies by 1000 in an int: keep it in range; 0 = no limit.</summary>
        internal static int TempoLimite(int segundos) => segundos <= 0 || segundos > 86400 ? 86400 : segundos;

        private int ExecutarProcedimento(TSqlParaSQLite.Parte parte)
        {
            var corpo = BancoDeDados.ObterCorpoDoProcedimento(parte.Procedimento);
            var conexao = _connection.Sqlite;
            var transacaoExterna = DbTransaction as SQLiteTransaction;
            // Without the caller's transaction the body runs in one transaction of its own,
            // committed whole or not at all, while SQL Server commits each statement of a
            // procedure on its own unless a transaction is open.
            var transacao = transacaoExterna ?? conexao.BeginTransaction();
            try
            {
                int linhas;
                using (var comando = new SQLiteCommand(corpo, conexao, transacao))
                {
                    comando.CommandTimeout = TempoLimite(CommandTimeout);
                    var usados = Regex.Matches(corpo, @"@p(\d+)\b", RegexOptions.IgnoreCase)
                        .Cast<Match>().Select(m => int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture))
                        .Concat(Enumerable.Range(1, parte.Argumentos.Count))
                        .Distinct();
                    foreach (var n in usados)
                    {
                        // Arguments not written after the name are NULL (the procedures' defaults).
                        var valor = n <= parte.Argumentos.Count ? ValorDoArgumento(parte.Argumentos[n - 1]) : DBNull.Value;
                        comando.Parameters.Add(new SQLiteParameter("@p" + n.ToString(CultureInfo.InvariantCulture), valor));
                    }
                    linhas = comando.ExecuteNonQuery();
                }
                if (transacaoExterna == null) transacao.Commit();
                return linhas;
            }
            finally
            {
                if (transacaoExterna == null) transacao.Dispose();
            }
        }

        /// <summary>A literal (NULL, number, 'text') or a @parameter of this command.</summary>
        private object ValorDoArgumento(string argumento)
        {
            var texto = argumento.Trim();
            if (texto.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (texto.StartsWith("@", StringComparison.Ordinal))
            {
                var nome = texto.Substring(1);
                foreach (DbParameter p in _sqlite.Parameters)
                {
                    if (string.Equals(p.ParameterName.TrimStart('@', ':', '$'), nome, StringComparison.OrdinalIgnoreCase))
                        return p.Value ?? DBNull.Value;
                }
                throw new InvalidOperationException("Must declare the scalar variable \"" + texto + "\".");
            }
            if (texto.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) texto = texto.Substring(1);
            if (texto.Length >= 2 && texto[0] == '\'' && texto[texto.Length - 1] == '\'')
                return texto.Substring(1, texto.Length - 2).Replace("''", "'");
            if (long.TryParse(texto, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var inteiro)) return inteiro;
            if (decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out var numero)) return numero;
            throw new NotSupportedException("The SQLite stand-in does not take this EXEC argument: " + argumento);
        }
    }
}
