/*
 * MVC authorization filter that accepts a token in the request when no user is authenticated yet.
 * Its claims become a ProductIdentity. That identity is signed in through OWIN authentication for
 * ten minutes and set as the user of the request and of the thread. Either way, the base
 * AuthorizeAttribute then makes the final decision.
 */
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.infra.Web.Security.Authentication;
using Microsoft.Owin.Security;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace selsalio.infraestrutura.Escopos.jwt
{
    public class JWTAuthorizeAttribute : AuthorizeAttribute
    {
        public JWTAuthorizeAttribute()
        {
            Order = -1;
        }

        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            HttpContextBase request = filterContext.HttpContext;

            // A user who is already authenticated goes straight to the base check, and any token
            // is not read.
            if (request.User != null && request.User.Identity.IsAuthenticated)
            {
                base.OnAuthorization(filterContext);
                return;
            }


            string Token = request.Request.Params["token"];
            if (!string.IsNullOrWhiteSpace(Token))
            {
                // The return value is ignored. The base check below sees the principal that this
                // call sets.
                AutenticarPorToken(Token, request);
            }

            base.OnAuthorization(filterContext);
        }

        /// <summary>
        /// Each claim is read with First, so a token missing any of IdPessoa, Login, Nome, Email,
        /// Perfil, Documento or DocumentoTipo throws InvalidOperationException. A non-numeric
        /// IdPessoa makes int.Parse throw. Nothing here catches these errors, so they leave
        /// OnAuthorization.
        /// </summary>
        public bool AutenticarPorToken(string token, HttpContextBase httpContext)
        {
            var principal = LgUtil.AutenticationUtil.GetPrincipal(token);
            var IdPessoa = principal.Claims.Where(c => c.Type == "IdPessoa")
                                          .Select(c => c.Value).First();
            var Login = principal.Claims.Where(c => c.Type == "Login")
                                       .Select(c => c.Value).First();
            var Nome = principal.Claims.Where(c => c.Type == "Nome")
                                       .Select(c => c.Value).First();
            var Email = principal.Claims.Where(c => c.Type == "Email")
                                       .Select(c => c.Value).First();
            var Perfil = principal.Claims.Where(c => c.Type == "Perfil")
                                      .Select(c => c.Value).First();

            var idPessoa = int.Parse(IdPessoa);
            var Documento = principal.Claims.Where(c => c.Type == "Documento")
                                       .Select(c => c.Value).First();
            var DocumentoTipo = principal.Claims.Where(c => c.Type == "DocumentoTipo")
                                        .Select(c => c.Value).First();

            DocumentoTipo tipo;
            // When parsing fails, tipo keeps the default enum value.
            Enum.TryParse(DocumentoTipo, out tipo);

            // isAdmin is true only when Perfil is exactly "Administrador", with case counted.
            // Empresa and avatar are empty, and the culture is the current thread's.
            ProductIdentity productIdentity = new ProductIdentity(id: idPessoa,
                                                                  userName: Login,
                                                                  nome: Nome,
                                                                  documento: new Documento(Documento, tipo),
                                                                  email: Email,
                                                                  empresa: string.Empty,
                                                                  culture: Thread.CurrentThread.CurrentCulture.Name,
                                                                  isSmtpBypass: false,
                                                                  isAdmin: Perfil == "Administrador",
                                                                  isSysAdmin: false,
                                                                  avatar: string.Empty);

            
			// Signs in a non-persistent session that expires ten minutes after now.
			httpContext.GetOwinContext().Authentication.SignIn(
                      new AuthenticationProperties
                      {
        		IsPersistent = false
    			,ExpiresUtc = System.DateTimeOffset.Now.AddMinutes(10)
                      },
                      productIdentity);

          // HttpContext.User and Thread.CurrentPrincipal are both set, so the base authorization
          // in this same request sees the new identity.
          IPrincipal prin = httpContext.User = Thread.CurrentPrincipal = new UserPrincipal(productIdentity);
            
			return true;
        }
    }
}
