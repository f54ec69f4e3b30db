/*
 * Extension helpers for parameter text. They split "a=1&b=2" style strings into a dictionary, read
 * paging values from such a dictionary, parse id lists and convert between "hh:mm" text and
 * decimal hours.
 */
using System;
using System.Collections.Generic;

namespace LgUtilitarios
{
    public static class UtilitarioDeParametros
    {
        public static Dictionary<String, String> ObtenhaParDeParametros(
            this string parametros, string caracteresSeparacaoParametros = "&")
        {
            var parametrosArray = parametros.Split(new[] { caracteresSeparacaoParametros },
                StringSplitOptions.RemoveEmptyEntries);

            var parDeParametros = new Dictionary<String, String>();

            if (!string.IsNullOrWhiteSpace(parametros))
            {
                foreach (var parametro in parametrosArray)
                {
                    // Only the first two pieces are used, so "x=y=z" stores y under x; a part with
                    // no '=' throws IndexOutOfRangeException, and a repeated key throws
                    // ArgumentException. For "a=1&b=2" the result is {a: 1, b: 2}.
                    var parDescoberto = parametro.Split('=');
                    parDeParametros.Add(parDescoberto[0], parDescoberto[1]);
                }
            }
            return parDeParametros;
        }

        public static void ObtenhaParametrosDaPaginacao(this Dictionary<String, String> parDeParametros,
            out int itemsPerPage, out int currentPage, out bool startAtZero)
        {
            var itemsPerPageTexto = string.Empty;
            var startAtZeroTexto = string.Empty;
            var currentPageTexto = string.Empty;

            // Keys are case-sensitive; a missing key leaves the text null, and TryParse then
            // yields 0 or false. "ItemsPerPage=10&CurrentPage=2" gives 10, 2 and false.
            parDeParametros.TryGetValue("ItemsPerPage", out itemsPerPageTexto);
            parDeParametros.TryGetValue("StartAtZero", out startAtZeroTexto);
            parDeParametros.TryGetValue("CurrentPage", out currentPageTexto);

            int.TryParse(itemsPerPageTexto, out itemsPerPage);
            bool.TryParse(startAtZeroTexto, out startAtZero);
            int.TryParse(currentPageTexto, out currentPage);
        }

        public static IEnumerable<int> ObterIds(
            this string texto, string separador = ",")
        {
            var ids = new List<int>();

            if (!string.IsNullOrEmpty(texto))
            {
                // Every character of the separator acts as a separator on its own.
                var idsSeparadosPorVirgula = texto.Split(separador.ToCharArray());
                foreach (var id in idsSeparadosPorVirgula)
                {
                    var idConvertido = 0;

                    int.TryParse(id, out idConvertido);

                    // Text that does not parse, zero and negatives are dropped, so "3,x,0,-2,5"
                    // gives 3 and 5.
                    if (idConvertido > 0)
                    {
                        ids.Add(idConvertido);
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Hours plus minutes divided by 60: "8:30" gives 8.5 and "8" gives 8. Parts after the
        /// second are ignored, and parsing follows the current culture.
        /// </summary>
        public static decimal ObterHorarioDecimal(this string horarioTexto)
        {
            var horarioDecimal = default(decimal);

            if (!string.IsNullOrWhiteSpace(horarioTexto))
            {
                var partes = horarioTexto.Split(new[] { ':' });
                if (partes.Length > 1)
                {
                    horarioDecimal = Convert.ToDecimal(partes[0]);
                    var minutosDecimal = Convert.ToDecimal(partes[1]);
                    minutosDecimal /= 60;
                    horarioDecimal += minutosDecimal;
                }
                else
                {
                    horarioDecimal = Convert.ToDecimal(partes[0]);
                }
            }

            return horarioDecimal;
        }

        public static string ObterHorarioDecimalEmString(this string horarioDecimal)
        {
            if (!string.IsNullOrWhiteSpace(horarioDecimal))
            {
                // Dots become commas, which Convert.ToDecimal reads as decimal separators under a
                // culture such as pt-BR; "8.5" then becomes 8.5 and "8:30".
                horarioDecimal = horarioDecimal.Replace('.', ',');
                var horarioDecialConvertido = Convert.ToDecimal(horarioDecimal);
                var horario = ObterHorario(horarioDecialConvertido);
                return horario;
            }
            return string.Empty;

        }

        public static string ObterHorario(this decimal horarioDecimal)
        {
            // Hours are the truncated whole part and the rest is rounded to whole minutes, padded
            // to two digits: 1.25 gives "1:15" and 9.05 gives "9:03".
            var horas = (int)horarioDecimal;
            horarioDecimal -= horas;
            var minutos = (int) Math.Round(horarioDecimal*60, 0);

            var horaString = string.Format("{0}:{1}", horas, minutos.ToString().PadLeft(2, '0'));

            return horaString;

        }
    }
}
