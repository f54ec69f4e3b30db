using System.Security.Principal;

namespace br.ixvanor.produto.core.contrato
{
    /// <summary>
    /// The signed-in person, as HttpContext.User; Id is the person id (IdPessoa).
    /// </summary>
    public interface ILgUserPrincipal : IPrincipal
    {
        int Id { get; }
    }
}
