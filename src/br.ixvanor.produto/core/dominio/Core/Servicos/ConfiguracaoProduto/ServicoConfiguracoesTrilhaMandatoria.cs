using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto
{
    /// <summary>
    /// Configurações de trilhas mandatórias, lidas de ConfiguracoesProduto.
    /// </summary>
    public class ServicoConfiguracoesTrilhaMandatoria : LgService<LgModel.ConfiguracaoProduto>, IServicoConfiguracoesTrilhaMandatoria
    {
        /// <summary>
        /// A coluna é do núcleo do produto (a entidade desta área não a mapeia); sem linha, não se insere.
        /// </summary>
        public bool PodeInserirComunicadoDeAlteracaoConteudos()
        {
            using (var conexao = new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString))
            {
                conexao.Open();
                return conexao.Query<bool>("SELECT TOP 1 PodeInserirComunicadoDeAlteracaoConteudos FROM ConfiguracoesProduto").FirstOrDefault();
            }
        }
    }
}
