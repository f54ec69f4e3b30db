using System.Linq;

namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Brazilian individual taxpayer number (CPF).
    /// </summary>
    public static class Cpf
    {
        /// <summary>
        /// True when the value holds 11 digits (punctuation such as "123.456.789-09" is ignored),
        /// not all the same, whose last two are the check digits of the first nine (modulus 11).
        /// </summary>
        public static bool CpfEhValido(string cpf)
        {
            if (string.IsNullOrWhiteSpace(cpf))
                return false;

            var digitos = cpf.Where(char.IsDigit).Select(c => c - '0').ToArray();
            if (digitos.Length != 11 || cpf.Any(c => char.IsLetter(c)) || digitos.All(d => d == digitos[0]))
                return false;

            return digitos[9] == DigitoVerificador(digitos, 9) && digitos[10] == DigitoVerificador(digitos, 10);
        }

        /// <summary>
        /// Check digit over the first <paramref name="quantidade"/> digits, weighted from
        /// quantidade + 1 down to 2.
        /// </summary>
        private static int DigitoVerificador(int[] digitos, int quantidade)
        {
            var soma = 0;
            for (var i = 0; i < quantidade; i++)
                soma += digitos[i] * (quantidade + 1 - i);

            var resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
