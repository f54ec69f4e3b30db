// Stand-in for Microsoft.Owin (IOwinContext), Microsoft.Owin.Security (AuthenticationProperties,
// IAuthenticationManager) and Microsoft.Owin.Host.SystemWeb (the System.Web extension
// HttpContextBase.GetOwinContext()), none of which is served here.
// Only what UtilitarioDeAutenticacao.Autenticar and JWTAuthorizeAttribute call:
// GetOwinContext().Authentication.SignIn(AuthenticationProperties, params ClaimsIdentity[]).
// SignIn makes the identity the signed-in user of the current request (HttpContext.User and
// Thread.CurrentPrincipal); no cookie is written, since every call carries its own `token`.
using System;
using System.Security.Claims;
using System.Threading;
using System.Web;
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
    }

    internal sealed class OwinContext : IOwinContext
    {
        public OwinContext(HttpContextBase httpContext)
        {
            Authentication = new AuthenticationManager(httpContext);
        }

        public IAuthenticationManager Authentication { get; }
    }
}

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public bool IsPersistent { get; set; }
        public DateTimeOffset? ExpiresUtc { get; set; }
    }

    public interface IAuthenticationManager
    {
        void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities);
    }

    internal sealed class AuthenticationManager : IAuthenticationManager
    {
        private readonly HttpContextBase httpContext;

        public AuthenticationManager(HttpContextBase httpContext)
        {
            this.httpContext = httpContext ?? throw new ArgumentNullException(nameof(httpContext));
        }

        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            if (identities == null || identities.Length == 0) return;
            var principal = new ClaimsPrincipal(identities);
            httpContext.User = principal;
            Thread.CurrentPrincipal = principal;
        }
    }
}

namespace System.Web
{
    public static class HttpContextBaseExtensions
    {
        public static Microsoft.Owin.IOwinContext GetOwinContext(this HttpContextBase context)
        {
            return new Microsoft.Owin.OwinContext(context);
        }
    }
}
