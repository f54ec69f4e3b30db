using System.Security.Claims;
using br.ixvanor.produto.core.contrato;

namespace br.ixvanor.produto.core.infra.Web.Security.Authentication
{
    /// <summary>
    /// Principal set on HttpContext.User and Thread.CurrentPrincipal at sign-in, so that
    /// `User as ILgUserPrincipal` gives the signed-in person's id.
    /// </summary>
    public class UserPrincipal : ClaimsPrincipal, ILgUserPrincipal
    {
        public UserPrincipal(ProductIdentity identity)
            : base(identity)
        {
            Id = identity.Id;
        }

        public int Id { get; }
    }
}
