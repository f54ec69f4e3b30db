/*
 * Adds a free-text "tipo" string to NomeId, with no enum conversion.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdTipo : NomeId
    {
        [JsonProperty("tipo")]
        public string Tipo { get; set; }
    }
}
