/*
 * Adds a nullable integer "pai" to NomeIdentificador; it stays null when the JSON omits it.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdComPai : NomeIdentificador
    {

        [JsonProperty("pai")]
        public int? IdPai { get; set; }

    }
}
