/*
 * Declares how to run SQL command text or a named SQL file and get back one object, a sequence of
 * objects or an int, with optional parameters, connection string and a 60-second default timeout.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;

namespace Helpers
{
    public interface ISimpleQuery
    {
        object ExecuteQueryAndReturnFirst(string commandText, object parameters = null, string connString = null);

        IEnumerable<object> ExecuteQueryAndReturnAll(string query, object parameters = null, string connString = null);

        int ExecuteNonQuery(string commandText, object parameters = null, int secondsToTimeout = 60);

        IEnumerable<object> ExecuteFile(string sqlName, object parameters = null, int secondsToTimeout = 60, bool complete = true);
    }
}
