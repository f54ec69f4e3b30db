/*
 * Strips a trailing "Controller" from text, turning "HomeController" into "Home"; null, empty and
 * unsuffixed text come back unchanged.
 */
namespace LgUtilitarios
{
    public static class UtilitarioDeString
    {
        public static string RemovaOTermoController(this string texto)
        {
            if (string.IsNullOrEmpty(texto)) { return texto; }

            if (!texto.EndsWith("Controller")) { return texto; }

            var posicao = texto.IndexOf("Controller");
            texto = texto.Substring(0, posicao);

            return texto;
        }
    }
}
