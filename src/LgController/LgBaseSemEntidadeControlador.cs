/*
 * Base for controllers bound to a transactional service rather than an entity. User casts the
 * request principal to ILgUserPrincipal and is null for any other principal type.
 */
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Services;
using br.ixvanor.produto.core.contrato;
using LgEntidades;
using System.Web.Mvc;
using System.Diagnostics.CodeAnalysis;

namespace LgController
{
    [ExcludeFromCodeCoverage]
    public abstract class LgBaseSemEntidadeControlador<TS> : LgServiceController<TS> 
        where TS : TransactionalService, new()
    {
        protected ILgUserPrincipal User
        {
            get { return HttpContext.User as ILgUserPrincipal; }
        }
    }
}
