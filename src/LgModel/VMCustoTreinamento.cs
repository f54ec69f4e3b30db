/*
 * Builds a currency cost view from a CustoTreinamentoTecnico. Preencher copies the currency id,
 * amount and abbreviation, CustoTreinamentoString formats the amount, and PossuiDadosPreenchido
 * reports whether both amount and currency are set.
 */
using Newtonsoft.Json;

namespace LgModel
{
    public class VMCustoTreinamento
    {
        [JsonProperty("idMoedaOficial")]
        public int? IdMoedaOficial { get; set; }

        [JsonProperty("custoTreinamento")]
        public decimal? CustoTreinamento { get; set; }

        [JsonProperty("custoTreinamentoFormatado")]
        public string CustoTreinamentoString
        {
            // Formats with two decimals and group separators in the current culture, so 1234.5
            // becomes 1,234.50 under en-US; a null amount gives an empty string.
            get { return CustoTreinamento.HasValue ? CustoTreinamento.Value.ToString("N2") : ""; }
        }

        [JsonProperty("siglaMoeda")]
        public string SiglaMoeda { get; set; }

        /// <summary>
        /// True only when both the amount and the currency id have values; SiglaMoeda is not
        /// checked.
        /// </summary>
        public bool PossuiDadosPreenchido()
        {
            return this.CustoTreinamento.HasValue && this.IdMoedaOficial.HasValue;
        }

        public static VMCustoTreinamento Preencher(CustoTreinamentoTecnico custo)
        {
            // A null cost gives an empty instance, with all values null, so PossuiDadosPreenchido
            // returns false.
            if (custo == null)
                return new VMCustoTreinamento();

            // SiglaMoeda uses ?. so an unloaded Moeda leaves it null, while the id and amount are
            // still copied.
            return new VMCustoTreinamento()
            {
                IdMoedaOficial = custo.IdMoedaOficial,
                CustoTreinamento = custo.Custo,
                SiglaMoeda = custo.Moeda?.Sigla
            };
        }
    }
}
