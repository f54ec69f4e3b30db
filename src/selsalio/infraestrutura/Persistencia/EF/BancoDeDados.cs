// Stand-in for SQL Server: the program's database is one SQLite file (System.Data.SQLite 2.0.4),
// shared by the EF6 context and by the System.Data.SqlClient stand-in in stubs/SqlClient. This
// class opens that file, creates it from the embedded db/schema.sql and db/seed.sql when it is
// missing, and registers on every opened connection the SQL Server functions that EF6's SQLite
// SQL and the T-SQL translation call (see shared/ARCHITECTURE.md).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace selsalio.infraestrutura.Persistencia.EF
{
    public static class BancoDeDados
    {
        /// <summary>Name of the connection string in Web.config / App.config.</summary>
        public const string NomeDaConnectionString = "SQLServerConn";

        /// <summary>Used when the configuration has no "SQLServerConn" entry.</summary>
        public const string ConnectionStringPadrao = "Data Source=App_Data/infra.db";

        private static readonly object TravaDeCriacao = new object();

        /// <summary>
        /// The configured connection string ("SQLServerConn"), or <see cref="ConnectionStringPadrao"/>.
        /// </summary>
        public static string ConnectionStringConfigurada
        {
            get
            {
                var configurada = ConfigurationManager.ConnectionStrings[NomeDaConnectionString];
                return string.IsNullOrWhiteSpace(configurada?.ConnectionString)
                    ? ConnectionStringPadrao
                    : configurada.ConnectionString;
            }
        }

        /// <summary>
        /// Opens a connection to the SQLite file named by <paramref name="connectionString"/>
        /// (default: "SQLServerConn"). A relative file path resolves against the application's base
        /// directory; the file is created from the embedded db/schema.sql and db/seed.sql when it
        /// is missing. The SQL functions are registered again every time the connection is opened.
        /// </summary>
        public static SQLiteConnection AbrirConexao(string connectionString = null)
        {
            var normalizada = NormalizarConnectionString(connectionString ?? ConnectionStringConfigurada);
            CriarSeNaoExistir(normalizada);

            var conexao = new SQLiteConnection(normalizada);
            conexao.StateChange += AoMudarEstado;
            conexao.Open();
            return conexao;
        }

        /// <summary>The body of db/procs/{nome}.sql (SQLite dialect, arguments as @p1, @p2, ...).</summary>
        public static string ObterCorpoDoProcedimento(string nome)
        {
            if (string.IsNullOrWhiteSpace(nome) || nome.IndexOfAny(new[] { '/', '\\' }) >= 0)
                throw new ArgumentException("Invalid procedure name: " + nome, nameof(nome));

            var corpo = LerRecurso("db/procs/" + nome.Trim() + ".sql");
            if (corpo == null)
                throw new InvalidOperationException(
                    "Could not find stored procedure '" + nome + "' (no embedded resource db/procs/" + nome + ".sql).");
            return corpo;
        }

        /// <summary>
        /// SQL Server's PATINDEX(pattern, text): the 1-based position where the LIKE pattern first
        /// matches (0 when it does not). '%' any run, '_' one character, '[abc]', '[a-z]' and
        /// '[^abc]' character sets; without a leading '%' the match must start at the first
        /// character, without a trailing '%' it must end at the last one. Case is ignored, as
        /// under SQL Server's default collation. Registered as the SQL function PATINDEX (EF reaches it
        /// through FuncoesDoBanco.PatIndex).
        /// </summary>
        private static int PatIndex(string pattern, string text)
        {
            if (pattern == null || text == null) return 0;

            var inicio = 0;
            while (inicio < pattern.Length && pattern[inicio] == '%') inicio++;
            var regex = RegexDoPadrao(pattern.Substring(inicio));

            if (inicio == 0)
                return regex.IsMatch(text) ? 1 : 0;
            if (inicio == pattern.Length)
                return text.Length > 0 ? 1 : 0;

            // What follows the leading '%' starts with a character to match, so it starts inside the text.
            for (var posicao = 0; posicao < text.Length; posicao++)
            {
                if (regex.IsMatch(text.Substring(posicao)))
                    return posicao + 1;
            }
            return 0;
        }

        /// <summary>
        /// Registers the SQL functions on an open connection. <see cref="AbrirConexao"/> does it on
        /// every open; call it for a SQLiteConnection opened some other way.
        /// </summary>
        public static void RegistrarFuncoes(SQLiteConnection conexao)
        {
            foreach (var funcao in Funcoes(conexao))
                conexao.BindFunction(funcao.Key, funcao.Value);
        }

        /// <summary>
        /// Resolves a relative "Data Source" against AppDomain.CurrentDomain.BaseDirectory and
        /// "|DataDirectory|" against the AppDomain's DataDirectory (App_Data under ASP.NET); leaves
        /// absolute paths, ":memory:" and URIs as they are. Adds BusyTimeout=30000 (ms) when absent.
        /// </summary>
        public static string NormalizarConnectionString(string connectionString)
        {
            var construtor = new SQLiteConnectionStringBuilder(connectionString);
            var arquivo = construtor.DataSource;
            const string dataDirectory = "|DataDirectory|";
            if (arquivo != null && arquivo.StartsWith(dataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                var pasta = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                arquivo = Path.Combine(string.IsNullOrEmpty(pasta) ? AppDomain.CurrentDomain.BaseDirectory : pasta,
                    arquivo.Substring(dataDirectory.Length).TrimStart('\\', '/'));
                construtor.DataSource = arquivo;
            }
            if (!string.IsNullOrEmpty(arquivo) && arquivo != ":memory:"
                && !arquivo.StartsWith("file:", StringComparison.OrdinalIgnoreCase)
                && !Path.IsPathRooted(arquivo))
            {
                construtor.DataSource = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    arquivo.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)));
            }
            if (!construtor.ContainsKey("BusyTimeout"))
                construtor["BusyTimeout"] = 30000;
            return construtor.ConnectionString;
        }

        private static void AoMudarEstado(object sender, StateChangeEventArgs e)
        {
            if (e.CurrentState == ConnectionState.Open && sender is SQLiteConnection conexao)
                RegistrarFuncoes(conexao);
        }

        // ---- creation of the file ----------------------------------------------------------------

        private static void CriarSeNaoExistir(string connectionString)
        {
            var arquivo = new SQLiteConnectionStringBuilder(connectionString).DataSource;
            if (string.IsNullOrEmpty(arquivo) || arquivo == ":memory:"
                || arquivo.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || File.Exists(arquivo))
                return;

            lock (TravaDeCriacao)
            {
                if (File.Exists(arquivo)) return;

                var pasta = Path.GetDirectoryName(arquivo);
                if (!string.IsNullOrEmpty(pasta)) Directory.CreateDirectory(pasta);

                // Built aside and moved into place, so no one opens a half-made database.
                var provisorio = arquivo + "." + Guid.NewGuid().ToString("N") + ".tmp";
                try
                {
                    var construtor = new SQLiteConnectionStringBuilder(connectionString) { DataSource = provisorio, Pooling = false };
                    using (var conexao = new SQLiteConnection(construtor.ConnectionString))
                    {
                        conexao.Open();
                        RegistrarFuncoes(conexao);
                        // Readers and a writer on other connections (EF's and raw SQL's) do not block each other.
                        using (var wal = new SQLiteCommand("PRAGMA journal_mode=WAL", conexao))
                            wal.ExecuteNonQuery();
                        using (var transacao = conexao.BeginTransaction())
                        {
                            foreach (var recurso in new[] { "db/schema.sql", "db/seed.sql" })
                            {
                                var sql = LerRecurso(recurso);
                                if (sql == null)
                                {
                                    if (recurso == "db/schema.sql")
                                        throw new InvalidOperationException("Embedded resource db/schema.sql is missing.");
                                    continue;
                                }
                                using (var comando = new SQLiteCommand(sql, conexao, transacao))
                                    comando.ExecuteNonQuery();
                            }
                            transacao.Commit();
                        }
                    }
                    try { File.Move(provisorio, arquivo); }
                    catch (IOException) when (File.Exists(arquivo)) { /* made meanwhile by another process */ }
                }
                finally
                {
                    if (File.Exists(provisorio)) File.Delete(provisorio);
                }
            }
        }

        private static string LerRecurso(string nome)
        {
            var assembly = typeof(BancoDeDados).Assembly;
            var encontrado = assembly.GetManifestResourceNames()
                .FirstOrDefault(r => string.Equals(r.Replace('\\', '/'), nome, StringComparison.OrdinalIgnoreCase));
            if (encontrado == null) return null;
            using (var stream = assembly.GetManifestResourceStream(encontrado))
            using (var leitor = new StreamReader(stream, Encoding.UTF8))
                return leitor.ReadToEnd();
        }

        // ---- SQL functions -------------------------------------------------------------------------

        private static IEnumerable<KeyValuePair<SQLiteFunctionAttribute, SQLiteFunction>> Funcoes(SQLiteConnection conexao)
        {
            yield return Escalar("GETUTCDATE", 0, a => Data(DateTime.UtcNow));
            // EF's DateTime.Now (see ConfiguracaoDoEF): the provider turns a call named GETDATE into UTC.
            yield return Escalar("LOCAL_NOW", 0, a => Data(DateTime.Now));
            yield return Escalar("PATINDEX", 2, a => Nulo(a[0]) || Nulo(a[1])
                ? (object)DBNull.Value
                : PatIndex(Convert.ToString(a[0], CultureInfo.InvariantCulture), Convert.ToString(a[1], CultureInfo.InvariantCulture)));
            // SQL Server's CHARINDEX(find, text[, start]): 1-based, 0 when absent, case and accents ignored
            // (an accent-insensitive collation).
            yield return Escalar("CHARINDEX", 2, a => CharIndex(a, 1));
            yield return Escalar("CHARINDEX", 3, a => CharIndex(a, Nulo(a[2]) ? 1 : Convert.ToInt32(a[2])));
            // Casts to text in EF queries (x.ToString()); see ConfiguracaoDoEF.
            yield return Escalar("TO_TEXT", 1, a => Nulo(a[0]) ? (object)DBNull.Value
                : a[0] is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(a[0], CultureInfo.InvariantCulture));
            // EF's EndsWith: CHARINDEX(Reverse(x), Reverse(column)) = 1.
            yield return Escalar("Reverse", 1, a => Nulo(a[0]) ? (object)DBNull.Value
                : new string(Convert.ToString(a[0], CultureInfo.InvariantCulture).Reverse().ToArray()));
            // Rows changed by the last INSERT/UPDATE/DELETE (System.Data.SQLite's interop had it).
            yield return Escalar("last_rows_affected", 0, a => conexao.Changes);
            // T-SQL dbo.Split(text, separator) becomes json_each(SPLIT_JSON(text, separator)).
            yield return Escalar("SPLIT_JSON", 2, a => Nulo(a[0]) ? "[]" : SplitJson(Convert.ToString(a[0], CultureInfo.InvariantCulture),
                Nulo(a[1]) ? "," : Convert.ToString(a[1], CultureInfo.InvariantCulture)));
            // EF canonical date functions that System.Data.SQLite.EF6 writes as plain calls.
            yield return Escalar("AddYears", 2, a => SomarData(a, (d, n) => d.AddYears((int)n)));
            yield return Escalar("AddMonths", 2, a => SomarData(a, (d, n) => d.AddMonths((int)n)));
            yield return Escalar("AddDays", 2, a => SomarData(a, (d, n) => d.AddDays(n)));
            yield return Escalar("AddHours", 2, a => SomarData(a, (d, n) => d.AddHours(n)));
            yield return Escalar("AddMinutes", 2, a => SomarData(a, (d, n) => d.AddMinutes(n)));
            yield return Escalar("AddSeconds", 2, a => SomarData(a, (d, n) => d.AddSeconds(n)));
            yield return Escalar("AddMilliseconds", 2, a => SomarData(a, (d, n) => d.AddMilliseconds(n)));
            yield return Escalar("TruncateTime", 1, a => Nulo(a[0]) ? (object)DBNull.Value : Data(LerData(a[0]).Date));
            yield return Escalar("DiffDays", 2, a => Diferenca(a, t => (long)Math.Floor(t.TotalDays), true));
            yield return Escalar("DiffHours", 2, a => Diferenca(a, t => (long)Math.Floor(t.TotalHours), false));
            yield return Escalar("DiffMinutes", 2, a => Diferenca(a, t => (long)Math.Floor(t.TotalMinutes), false));
            yield return Escalar("DiffSeconds", 2, a => Diferenca(a, t => (long)Math.Floor(t.TotalSeconds), false));
        }

        private static KeyValuePair<SQLiteFunctionAttribute, SQLiteFunction> Escalar(string nome, int argumentos, Func<object[], object> corpo)
        {
            return new KeyValuePair<SQLiteFunctionAttribute, SQLiteFunction>(
                new SQLiteFunctionAttribute(nome, argumentos, FunctionType.Scalar), new FuncaoEscalar(corpo));
        }

        private sealed class FuncaoEscalar : SQLiteFunction
        {
            private readonly Func<object[], object> _corpo;
            public FuncaoEscalar(Func<object[], object> corpo) { _corpo = corpo; }
            public override object Invoke(object[] args) => _corpo(args) ?? DBNull.Value;
        }

        private static bool Nulo(object valor) => valor == null || valor is DBNull;

        /// <summary>A DateTime as the SQL functions and the T-SQL translation write it.</summary>
        internal static string Data(DateTime data) =>
            data.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);

        private static DateTime LerData(object valor)
        {
            if (valor is DateTime data) return data;
            if (valor is string texto)
                return DateTime.Parse(texto.Replace('T', ' ').TrimEnd('Z'), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
            // A number is a Julian day, as SQLite's own date functions return.
            return DateTime.FromOADate(Convert.ToDouble(valor, CultureInfo.InvariantCulture) - 2415018.5);
        }

        private static object SomarData(object[] a, Func<DateTime, double, DateTime> somar)
        {
            if (Nulo(a[0]) || Nulo(a[1])) return DBNull.Value;
            // EF writes AddX(number, date) or AddX(date, number) depending on the provider version.
            var (data, quantidade) = a[0] is string || a[0] is DateTime ? (a[0], a[1]) : (a[1], a[0]);
            return Data(somar(LerData(data), Convert.ToDouble(quantidade, CultureInfo.InvariantCulture)));
        }

        private static object Diferenca(object[] a, Func<TimeSpan, long> medida, bool soData)
        {
            if (Nulo(a[0]) || Nulo(a[1])) return DBNull.Value;
            var inicio = LerData(a[0]);
            var fim = LerData(a[1]);
            return soData ? medida(fim.Date - inicio.Date) : medida(fim - inicio);
        }

        private static object CharIndex(object[] a, int inicio)
        {
            if (Nulo(a[0]) || Nulo(a[1])) return DBNull.Value;
            var procurado = Convert.ToString(a[0], CultureInfo.InvariantCulture);
            var texto = Convert.ToString(a[1], CultureInfo.InvariantCulture);
            if (procurado.Length == 0) return 0;
            var de = Math.Max(inicio, 1) - 1;
            if (de >= texto.Length) return 0;
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(texto, procurado, de, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) + 1;
        }

        private static string SplitJson(string texto, string separador)
        {
            var partes = separador.Length == 0 ? new[] { texto } : texto.Split(new[] { separador }, StringSplitOptions.None);
            var json = new StringBuilder("[");
            foreach (var parte in partes)
            {
                if (json.Length > 1) json.Append(',');
                json.Append('"');
                foreach (var c in parte)
                {
                    if (c == '"' || c == '\\') json.Append('\\').Append(c);
                    else if (c < ' ') json.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                    else json.Append(c);
                }
                json.Append('"');
            }
            return json.Append(']').ToString();
        }

        // PATINDEX runs once per row with the same pattern: its regex is kept.
        private static readonly ConcurrentDictionary<string, Regex> Padroes = new ConcurrentDictionary<string, Regex>();

        private static Regex RegexDoPadrao(string padrao)
        {
            if (Padroes.Count > 500) Padroes.Clear();
            return Padroes.GetOrAdd(padrao, p => new Regex("^(?:" + ConverterPadraoLike(p) + ")$",
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline));
        }

        /// <summary>SQL Server LIKE pattern to .NET regex ('%', '_', '[...]' sets).</summary>
        private static string ConverterPadraoLike(string padrao)
        {
            var regex = new StringBuilder();
            for (var i = 0; i < padrao.Length; i++)
            {
                var c = padrao[i];
                if (c == '%') regex.Append(".*");
                else if (c == '_') regex.Append('.');
                else if (c == '[' && padrao.IndexOf(']', i + 1) > i + 1
                         && padrao.Substring(i + 1, padrao.IndexOf(']', i + 1) - i - 1) != "^")
                {
                    var fim = padrao.IndexOf(']', i + 1);
                    var conteudo = padrao.Substring(i + 1, fim - i - 1);
                    var negado = conteudo.StartsWith("^", StringComparison.Ordinal);
                    if (negado) conteudo = conteudo.Substring(1);
                    regex.Append(negado ? "[^" : "[");
                    foreach (var ch in conteudo)
                        regex.Append(ch == '-' ? "-" : Regex.Escape(ch.ToString()).Replace("]", "\\]"));
                    regex.Append(']');
                    i = fim;
                }
                else regex.Append(Regex.Escape(c.ToString()));
            }
            return regex.ToString();
        }
    }
}
