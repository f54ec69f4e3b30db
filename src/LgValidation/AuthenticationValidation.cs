/*
 * Checks login input, recording a validation inconsistency for blank credentials before lookup and
 * for a missing user after it, then asking the context to run validation.
 */
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Validation;
using LgException;
using LgModel;
using LgVModel;

namespace LgValidation
{
    public class AuthenticationValidation : TransactionalValidation
    {
        public void ValideAutenticacao(Usuario usuario)
        {
            if (usuario == null)
            {
                AddInconsistency(new UsuarioOuSenhaIncorretoValidationException());
                RunTheContextValidation();
            }
        }

        internal void ValidePreAutenticacao(AutenticacaoUsuarioVModel autencicacaoUsuario)
        {
            if (string.IsNullOrWhiteSpace(autencicacaoUsuario.Usuario) || string.IsNullOrWhiteSpace(autencicacaoUsuario.Senha))
            {
                AddInconsistency(new LgValidationException("Usuário e senha devem ser informados", false));
            }
            // Runs even when nothing was added, unlike ValideAutenticacao, which only runs it for
            // a null user.
            RunTheContextValidation();
        }
    }
}
