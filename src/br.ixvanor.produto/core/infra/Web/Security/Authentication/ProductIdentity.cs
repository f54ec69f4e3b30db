using System.Security.Claims;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.infra.Web.Security.Authentication
{
    /// <summary>
    /// Identity of a signed-in person. It carries the claims the code reads back ("IdPessoa",
    /// "Login", "Nome", "Email", "Perfil", "Documento", "DocumentoTipo", the same ones the token
    /// holds); Name is the login and IsAuthenticated is true. Perfil is "Administrador" for an
    /// administrator and empty otherwise, since only that much of the profile reaches the
    /// constructor. empresa, culture, isSmtpBypass, isSysAdmin, avatar and the three optional
    /// arguments are accepted as the callers pass them; nothing reads them back.
    /// </summary>
    public class ProductIdentity : ClaimsIdentity
    {
        public const string TipoDeAutenticacao = "ProductIdentity";
        public const string PerfilAdministrador = "Administrador";

        public ProductIdentity(int id, string userName, string nome, Documento documento, string email, string empresa,
            string culture, bool isSmtpBypass, bool isAdmin, bool isSysAdmin, string avatar,
            bool opcional1 = false, bool opcional2 = false, object opcional3 = null)
            : base(TipoDeAutenticacao, "Login", ClaimTypes.Role)
        {
            Id = id;
            AddClaim(new Claim(ClaimTypes.NameIdentifier, id.ToString()));
            AddClaim(new Claim("IdPessoa", id.ToString()));
            AddClaim(new Claim("Login", userName ?? string.Empty));
            AddClaim(new Claim("Nome", nome ?? string.Empty));
            AddClaim(new Claim("Email", email ?? string.Empty));
            AddClaim(new Claim("Perfil", isAdmin ? PerfilAdministrador : string.Empty));
            AddClaim(new Claim("Documento", documento?.Numero ?? string.Empty));
            AddClaim(new Claim("DocumentoTipo", documento?.Tipo.ToString() ?? string.Empty));
            if (isAdmin)
                AddClaim(new Claim(ClaimTypes.Role, PerfilAdministrador));
        }

        /// <summary>
        /// The person id (IdPessoa).
        /// </summary>
        public int Id { get; }
    }
}
