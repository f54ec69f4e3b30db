/*
 * Signs a user in for the current web request, either from a JWT or from a Usuario already loaded.
 * The token overload validates the token through AutenticationUtil, rebuilds a Usuario from its
 * claims and hands it to the other overload. That overload performs the OWIN sign-in and sets the
 * request and thread principals.
 */
using br.ixvanor.produto.core.infra.Web.Security.Authentication;
using LgModel;
using LgUtil;
using System.Globalization;
using System.Linq;
using System.Web;

namespace LgUtil
{
    public static class UtilitarioDeAutenticacao
    {
        public static void Autenticar(HttpContextBase httpContext, string token)
        {
            var principal = AutenticationUtil.GetPrincipal(token);
            // All seven claims must be present, or First throws. IdPessoa must also parse as an
            // int, so "42" becomes 42.
            var idPessoa = principal.Claims.Where(c => c.Type.Equals("IdPessoa")).Select(c => c.Value).First();
            var login = principal.Claims.Where(c => c.Type.Equals("Login")).Select(c => c.Value).First();
            var nome = principal.Claims.Where(c => c.Type.Equals("Nome")).Select(c => c.Value).First();
            var email = principal.Claims.Where(c => c.Type.Equals("Email")).Select(c => c.Value).First();
            var perfil = principal.Claims.Where(c => c.Type.Equals("Perfil")).Select(c => c.Value).First();
            var documento = principal.Claims.Where(c => c.Type.Equals("Documento")).Select(c => c.Value).First();
            var documentoTipo = principal.Claims.Where(c => c.Type.Equals("DocumentoTipo")).Select(c => c.Value).First();

            var user = new Usuario { IdPessoa = int.Parse(idPessoa), Login = login, Nome = nome, Email = email, Perfil = perfil, DocumentoTipo = documentoTipo, Documento = documento };


            Autenticar(httpContext, user);
        }

        public static void Autenticar(HttpContextBase httpContext, Usuario usuario)
        {
            // Only the exact, case-sensitive profile text "Administrador" sets this flag, which
            // fills three positions of the identity.
            var isAdministrador = usuario.Perfil == "Administrador";
            var identity = new ProductIdentity(usuario.IdPessoa, usuario.Login, usuario.Nome, usuario.DocumentoCompleto,
                        usuario.Email, string.Empty, CultureInfo.CurrentCulture.Name, isAdministrador, isAdministrador, isAdministrador, string.Empty, false, false, null);

            // The non-persistent sign-in expires after 10 minutes, shorter than the 20-minute
            // default token lifetime.
            var authProperties = new Microsoft.Owin.Security.AuthenticationProperties
            {
                IsPersistent = false,
                ExpiresUtc = System.DateTimeOffset.Now.AddMinutes(10)
            };

            httpContext.GetOwinContext().Authentication.SignIn(authProperties, identity);

            // Setting both principals makes the user visible to code reading either
            // HttpContext.User or Thread.CurrentPrincipal during this request.
            httpContext.User = new UserPrincipal(identity);
            System.Threading.Thread.CurrentPrincipal = httpContext.User;
        }
    }
}
