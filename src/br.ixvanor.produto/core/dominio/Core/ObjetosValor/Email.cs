using System.Text.RegularExpressions;

namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// E-mail address.
    /// </summary>
    public static class Email
    {
        private static readonly Regex Formato = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for text shaped like local@domain.tld (no spaces, exactly one '@', a dot in the
        /// domain part).
        /// </summary>
        public static bool EUmEmailValido(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Formato.IsMatch(email);
        }
    }
}
