// Stand-in for System.Data.SqlClient.SqlConnection over SQLite: no SQL Server runs here, so this
// class (compiled into the program, where it takes the place of System.Data's, warning CS0436)
// opens the program's SQLite file through BancoDeDados.AbrirConexao and hands every command to
// System.Data.SQLite. It is a DbConnection, so Dapper's extension methods run on it unchanged.
using System.Data.Common;
using System.Data.SQLite;
using selsalio.infraestrutura.Persistencia.EF;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : DbConnection
    {
        private string _connectionString;
        private SQLiteConnection _sqlite;

        public SqlConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                if (State != ConnectionState.Closed)
                    throw new InvalidOperationException("The ConnectionString property cannot be changed while the connection is open.");
                _connectionString = value;
            }
        }

        public override string Database => "main";

        public override string DataSource => _sqlite?.DataSource ?? string.Empty;

        public override string ServerVersion => Sqlite.ServerVersion;

        public override ConnectionState State => _sqlite?.State ?? ConnectionState.Closed;

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            _sqlite?.Dispose();
            _sqlite = BancoDeDados.AbrirConexao(_connectionString);
        }

        public override void Close()
        {
            var sqlite = _sqlite;
            _sqlite = null;
            sqlite?.Dispose();
        }

        public override void ChangeDatabase(string databaseName) =>
            throw new NotSupportedException("The SQLite stand-in has a single database.");

        public new SqlCommand CreateCommand() => new SqlCommand { Connection = this };

        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) =>
            Sqlite.BeginTransaction(isolationLevel == IsolationLevel.ReadCommitted || isolationLevel == IsolationLevel.ReadUncommitted
                ? IsolationLevel.ReadCommitted
                : IsolationLevel.Serializable);

        /// <summary>The open SQLite connection commands run on.</summary>
        internal SQLiteConnection Sqlite
        {
            get
            {
                if (State != ConnectionState.Open)
                    throw new InvalidOperationException("Invalid operation. The connection is closed.");
                return _sqlite;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
