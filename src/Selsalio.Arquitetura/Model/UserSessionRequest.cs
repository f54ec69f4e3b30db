using System.Web;

namespace Selsalio.Arquitetura.Model
{
    /// <summary>
    /// O pedido web em nome do qual um serviço trabalha; sem pedido (testes, rotinas) o contexto é nulo.
    /// </summary>
    public class UserSessionRequest
    {
        public UserSessionRequest(HttpContextBase localHttpContext)
        {
            LocalHttpContext = localHttpContext;
        }

        public HttpContextBase LocalHttpContext { get; }
    }
}
