/*
 * Extends NomeIdEmpresa with an optional integer, a string and an optional decimal under "nivel_"
 * keys; absent numbers stay null rather than 0.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdNivelEmpresa : NomeIdEmpresa
    {
        [JsonProperty("nivel_cargo")]
        public int? NivelId { get; set; }

        [JsonProperty("nivel_nome")]
        public string NivelNome { get; set; }

        [JsonProperty("nivel_salarial")]
        public decimal? NivelSalarial { get; set; }
    }
}
