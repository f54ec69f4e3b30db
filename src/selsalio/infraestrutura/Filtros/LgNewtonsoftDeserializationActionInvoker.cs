/*
 * Subclass that adds no members, so it behaves exactly like
 * NewtonsoftDeserializationActionInvoker.
 */
using Selsalio.Arquitetura.Filters;
using System.Web.Http.Controllers;

namespace selsalio.infraestrutura.Filtros
{
    public class LgNewtonsoftDeserializationActionInvoker : NewtonsoftDeserializationActionInvoker
    {

    }
}
