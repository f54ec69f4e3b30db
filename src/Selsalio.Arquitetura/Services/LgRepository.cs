using System.Configuration;
using System.Data.SqlClient;

namespace Selsalio.Arquitetura.Services
{
    /// <summary>
    /// Comandos SQL enviados ao banco como escritos.
    /// </summary>
    public class LgRepository
    {
        public object ExecuteProcedure(string sql) => Execute(sql);

        public void AddRangeSql(string sql) => Execute(sql);

        public void UpdateRangeSql(string sql) => Execute(sql);

        private static int Execute(string sql)
        {
            using (var conexao = new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString))
            {
                conexao.Open();
                using (var comando = new SqlCommand(sql, conexao))
                {
                    return comando.ExecuteNonQuery();
                }
            }
        }
    }
}
