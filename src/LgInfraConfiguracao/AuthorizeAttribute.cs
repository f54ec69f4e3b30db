/*
 * Signs the caller in from a token or from a user name and password before the request goes on.
 * OnAuthorization never calls the base check and never sets a result on the context, so it only
 * tries to establish an identity and never rejects the request itself.
 */
using System;
using System.Web.Mvc;

namespace LgInfraConfiguracao {

    public class AuthorizeAttribute : System.Web.Mvc.AuthorizeAttribute {

        public AuthorizeAttribute() {
            // Order 0 runs this after filters with a lower order, such as the one registered
            // globally at -1.
            this.Order = 0;
        }

        public override void OnAuthorization(AuthorizationContext filterContext) {
            var httpContext = filterContext.HttpContext;

            // An identity that an earlier filter already set is kept as it is.
            if (httpContext.User != null && httpContext.User.Identity.IsAuthenticated) return;

            var token = httpContext.Request.Params.Get("token");

            // A token in Request.Params takes precedence over user name and password.
            if (!string.IsNullOrWhiteSpace(token)) {
                LgUtil.UtilitarioDeAutenticacao.Autenticar(httpContext, token);
                return;
            }

            // GET requests stop here without any credential lookup.
            if (httpContext.Request.HttpMethod.Equals("get", StringComparison.InvariantCultureIgnoreCase)) return;

            var usuarioPelaHeader = httpContext.Request.Headers.Get("usuario");
            var senhaPelaHeader = httpContext.Request.Headers.Get("senha");

            var usuarioPelaQueryString = httpContext.Request.Params.Get("usuario");
            var senhaPelaQueryString = httpContext.Request.Params.Get("senha");

            // Header values win over Params values for each field separately, so a header user "a"
            // and a query user "b" give "a", and the user and the password may come from different
            // sources.
            var usuario = usuarioPelaHeader ?? usuarioPelaQueryString;
            var senha = senhaPelaHeader ?? senhaPelaQueryString;

            if (string.IsNullOrWhiteSpace(usuario) || string.IsNullOrWhiteSpace(senha)) return;

            var servicoDeAutenticacao = Selsalio.Arquitetura.Factory.ServiceFactory.Create<Selsalio.Arquitetura.Services.LgService<LgModel.Usuario>>(httpContext, "Preciso consultar dados do usuário no banco de dados à partir de um ActionFilter");

            var spec = Selsalio.Arquitetura.Factory.SpecFactory.Create<LgEspecificacoes.UsuarioNomePorUsuarioESenhaSpec>(servicoDeAutenticacao).DefineParameters(usuario, senha);

            var usuarioModel = servicoDeAutenticacao.FirstOrDefault(spec);

            // When no user matches, the request stays unauthenticated.
            if (usuarioModel == null) return;

            LgUtil.UtilitarioDeAutenticacao.Autenticar(httpContext, usuarioModel);
        }

    }

}
