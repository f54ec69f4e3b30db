/*
 * Runs SQL through the ADO.NET provider factory named in a configuration connection string,
 * building a fresh connection and command for every call. ExecuteQueryAndReturnAll and Execute are
 * lazy iterators that keep the connection open while rows are read. ExecuteFile keeps SQL file
 * contents in a static cache shared by all instances and cleared when any instance is disposed.
 * Oracle mode is read from the Database app setting on each access and changes parameter markers,
 * whitespace handling and how files run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Log;

namespace Helpers
{
	public class SimpleQuery : ISimpleQuery, IDisposable
	{
		/// <summary>
		/// Keyed by file path; an entry is not reloaded when the file changes, only dropped by
		/// Dispose.
		/// </summary>
		private static readonly IDictionary<string, string> CachedFiles = new ConcurrentDictionary<string, string>();
		/// <summary>
		/// Connection string.
		/// </summary>
		public string ConnectionString { get; private set; }

		/// <summary>
		/// Provider.
		/// </summary>
		public string Provider { get; private set; }

		/// <summary>
		/// Flag que indica se o banco de dados da aplicação é Oracle.
		/// </summary>
		public bool IsRunningOracle
		{
			get
			{
				// Lowered before comparing, so "Oracle" or "ORACLE" both give true; a missing
				// setting makes ToLower throw.
				var result = ConfigurationManager.AppSettings["Database"].ToLower().Equals("oracle");

				return result;
			}
		}

		/// <summary>
		/// Creates an instance of SimpleQuery.
		/// </summary>
		/// <param name="connectionStringName">Connection string name.</param>
		/// <returns></returns>
		public static ISimpleQuery Create(string connectionStringName)
		{
			return new SimpleQuery(connectionStringName);
		}

		public SimpleQuery(string connectionStringName)
		{
			// The name must exist in configuration, since a missing entry is null and the next
			// line throws.
			var connectionString = ConfigurationManager.ConnectionStrings[connectionStringName];

			ConnectionString = connectionString.ConnectionString;

			Provider = connectionString.ProviderName;
		}

		/// <summary>
		/// Executes the given SQL and returns the first row.
		/// </summary>
		/// <param name="commandText">SQL sentence.</param>
		/// <param name="parameters">Parameters.</param>
		/// <returns>Returns the first row.</returns>
		public dynamic ExecuteQueryAndReturnFirst(string commandText, object parameters = null, string connString = null)
		{
			// Returns null when no row comes back; FirstOrDefault stops after one row, which ends
			// the iterator and disposes its reader and connection.
			return ExecuteQueryAndReturnAll(commandText, parameters, connString).FirstOrDefault();
		}

		/// <summary>
		/// Execute query and returns all results.
		/// </summary>
		/// <param name="query">SQL sentence.</param>
		/// <param name="parameters">Parameters.</param>
		/// <returns>Results.</returns>		
		public IEnumerable<dynamic> ExecuteQueryAndReturnAll(string query, object parameters = null, string connString = null)
		{
			// Nothing here runs until the result is enumerated; the connection opens on the first
			// MoveNext.
			string commandText = query;

			using (IDbConnection connection = CreateConnection())
			{
				// Replaces only the connection string; the configured provider is still used to
				// build the connection.
				if (connString != null)
					connection.ConnectionString = connString;
				using (IDbCommand command = CreateCommand())
				{
					if (parameters != null)
					{
						var dictParameters = parameters.ToDictionary();

						foreach (var parameter in dictParameters)
						{
							// For key "Id" this builds '?\{Id\}'?, matching {Id} or '{Id}', so
							// surrounding quotes are removed with the placeholder.
							var pattern = string.Format("'?\\{{{0}\\}}'?", Regex.Escape(parameter.Key));

							// Keys with no placeholder in the text are not bound as parameters.
							if (!Regex.IsMatch(commandText, pattern))
								continue;

							var marker = (IsRunningOracle ? ":" : "@") + parameter.Key;
							// The evaluator inserts the marker literally, so e.g. "WHERE ID =
							// '{Id}'" becomes "WHERE ID = @Id", or ":Id" on Oracle.
							commandText = Regex.Replace(commandText, pattern, m => marker);

							var dbParameter = command.CreateParameter();
							// Oracle parameters are named without the colon used in the text;
							// other providers keep the "@" prefix.
							dbParameter.ParameterName = IsRunningOracle ? parameter.Key : "@" + parameter.Key;
							// Null values are sent as DBNull so the provider passes SQL NULL.
							dbParameter.Value = parameter.Value ?? DBNull.Value;
							command.Parameters.Add(dbParameter);
						}
					}

					command.Connection = connection;
					command.CommandText = commandText;
					command.CommandType = CommandType.Text;

					connection.Open();

					// CloseConnection makes disposing the reader close the connection too.
					using (IDataReader dataReader = command.ExecuteReader(CommandBehavior.CloseConnection))
					{
						while (dataReader.Read())
						{
							// Every row's wrapper is built over the same reader, which moves to
							// the next row on the following iteration.
							yield return new DataRecordDynamicWrapper(dataReader);
						}
					}
				}
			}


		}

		/// <summary>
		/// Executes the given SQL non-query.
		/// </summary>
		/// <param name="commandText">SQL sentence.</param>
		/// <param name="parameters">Parameters.</param>
		/// <param name="secondsToTimeout">Timeout to use.</param>
		/// <returns>Returns the number of rows.</returns>
		public int ExecuteNonQuery(string commandText, object parameters = null, int secondsToTimeout = 60)
		{
			using (IDbConnection connection = CreateConnection())
			{
				using (IDbCommand command = CreateCommand())
				{
					command.Connection = connection;
					// On Oracle, CR, LF and tab each become a space, so "SELECT\r\n1" is sent as
					// "SELECT  1".
					command.CommandText = IsRunningOracle ? commandText.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ") : commandText;
					command.CommandType = CommandType.Text;
					command.CommandTimeout = secondsToTimeout;

					IDictionary<string, object> allParameters = parameters.ToDictionary();

					// Unlike ExecuteQueryAndReturnAll, no placeholders are rewritten and every key
					// is bound as "@name", so the text must already use those markers.
					if (parameters != null)
					{
						foreach (KeyValuePair<string, object> parameter in allParameters)
						{
							object value = parameter.Value ?? DBNull.Value;
							IDbDataParameter dbParameter = command.CreateParameter();

							dbParameter.ParameterName = "@" + parameter.Key;
							dbParameter.Value = value;
							command.Parameters.Add(dbParameter);
						}
					}

					connection.Open();
					// The provider's affected-row count is returned as is.
					int result = command.ExecuteNonQuery();
					return result;
				}
			}
		}

		/// <summary>
		/// Executes the given SQL file.
		/// </summary>
		/// <param name="sqlName">SQL name to execute.</param>
		/// <param name="parameters">Parameters to use.</param>
		/// <param name="secondsToTimeout">Timeout to use.</param>
		/// <param name="complete">Forces an complete execution.</param>
		/// <returns>The result set.</returns>
		public IEnumerable<dynamic> ExecuteFile(string sqlName,
					object parameters = null, int secondsToTimeout = 60,
					bool complete = true)
		{
			// The path is opened relative to the working directory; two threads may both read a
			// new file, and the later write stores the same contents.
			if (!CachedFiles.ContainsKey(sqlName))
			{
				using (var file = new FileStream(sqlName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var contents = new StreamReader(file).ReadToEnd();
					CachedFiles[sqlName] = contents;
				}
			}

			// ExecuteEach runs only when complete is false and the database is Oracle; in every
			// other case the whole file goes to Execute as one command.
			return complete || !IsRunningOracle ? Execute(CachedFiles[sqlName], parameters, secondsToTimeout) : ExecuteEach(CachedFiles[sqlName], parameters, secondsToTimeout);
		}

		/// <summary>
		/// Lazy like ExecuteQueryAndReturnAll, but binds parameters as in ExecuteNonQuery.
		/// </summary>
		private IEnumerable<dynamic> Execute(string commandText, object parameters = null, int secondsToTimeout = 60)
		{
			using (IDbConnection connection = CreateConnection())
			{
				using (IDbCommand command = CreateCommand())
				{
					command.Connection = connection;
					command.CommandText = IsRunningOracle ? commandText.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ") : commandText;
					command.CommandType = CommandType.Text;
					command.CommandTimeout = secondsToTimeout;

					IDictionary<string, object> allParameters = parameters.ToDictionary();

					if (parameters != null)
					{
						foreach (KeyValuePair<string, object> parameter in allParameters)
						{
							object value = parameter.Value ?? DBNull.Value;
							IDbDataParameter dbParameter = command.CreateParameter();

							dbParameter.ParameterName = "@" + parameter.Key;
							dbParameter.Value = value;
							command.Parameters.Add(dbParameter);
						}
					}

					connection.Open();

					using (IDataReader dataReader = command.ExecuteReader(CommandBehavior.CloseConnection))
					{
						while (dataReader.Read())
						{
							yield return new DataRecordDynamicWrapper(dataReader);
						}
					}
				}
			}
		}

		/// <summary>
		/// Eager: the text is split at every semicolon, each part runs as its own command on one
		/// connection object, and all rows are gathered into one list.
		/// </summary>
		private IEnumerable<dynamic> ExecuteEach(string commandText, object parameters = null, int secondsToTimeout = 60)
		{
			IList<dynamic> result = new List<dynamic>();

			using (IDbConnection connection = CreateConnection())
			{
				var expressions = commandText.Split(new char[] { ';' });

				foreach (var expression in expressions)
				{
					try
					{
						using (var command = CreateCommand())
						{
							command.Connection = connection;
							command.CommandText = expression.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ");
							command.CommandType = CommandType.Text;
							command.CommandTimeout = secondsToTimeout;

							// Blank parts, such as the one after a trailing semicolon, are
							// skipped.
							if (!command.CommandText.Trim().Equals(""))
							{
								var allParameters = parameters.ToDictionary();

								if (parameters != null)
								{
									foreach (var parameter in allParameters)
									{
										var value = parameter.Value ?? DBNull.Value;
										var dbParameter = command.CreateParameter();

										dbParameter.ParameterName = IsRunningOracle ? parameter.Key : string.Format("@{0}", parameter.Key);
										dbParameter.Value = value;
										command.Parameters.Add(dbParameter);
									}
								}

								// Opened per statement; CloseConnection closes it again when the
								// reader is disposed, so the next statement can reopen it.
								connection.Open();

								using (var dataReader = command.ExecuteReader(CommandBehavior.CloseConnection))
								{
									while (dataReader.Read())
										result.Add(new DataRecordDynamicWrapper(dataReader));
								}
							}
						}
					}
					catch (Exception ex)
					{
						// A failing statement is logged and the loop goes on with the next, so the
						// caller gets rows from the statements that succeeded and no exception.
						_log.Error(ex);
						connection.Close();
					}

				}
			}

			return result;
		}

		private IDbCommand CreateCommand()
		{
			// The factory is looked up again from Provider on each command.
			DbProviderFactory factory = GetDbProviderFactory();
			IDbCommand command = factory.CreateCommand();

			return command;
		}

		private IDbConnection CreateConnection()
		{
			// The configured connection string is set here; ExecuteQueryAndReturnAll may overwrite
			// it afterwards.
			DbProviderFactory factory = GetDbProviderFactory();
			DbConnection connection = factory.CreateConnection();

			connection.ConnectionString = ConnectionString;

			return connection;
		}

		private DbProviderFactory GetDbProviderFactory()
		{
			return DbProviderFactories.GetFactory(Provider);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Clearing the static cache affects every instance; the finalizer passes false and so
		/// leaves it intact.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CachedFiles.Clear();
			}
		}

		~SimpleQuery()
		{
			Dispose(false);
		}

		/// <summary>
		/// Runs in the static initializer, where the current method's declaring type is
		/// SimpleQuery.
		/// </summary>
		private static readonly ILogger _log = new LogAdapter(MethodInfo.GetCurrentMethod().DeclaringType);
	}

}
