/*
 * Adds a string "identificador" to NomeId; Order -2 writes it before unordered properties.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdentificador : NomeId
    {
        [JsonProperty("identificador", Order = -2)]
        public string Identificador { get; set; }
    }
}
