namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// False for null, empty or whitespace-only text.
        /// </summary>
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Trim that accepts null (and gives null back).
        /// </summary>
        public static string SafeTrim(this string value)
        {
            return value?.Trim();
        }
    }
}
