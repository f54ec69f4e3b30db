/*
 * Adds a string "status" to NomeIdentificador and the members it inherits.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class StatusEmpresa : NomeIdentificador
    {
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
