/*
 * Adds a nullable integer "prioridade" to NomeIdEmpresa; it stays null when omitted.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class PrioridadeNomeIdEmpresa : NomeIdEmpresa
    {
        [JsonProperty("prioridade")]
        public int? Prioridade { get; set; }
    }
}
