/*
 * Adds a nullable integer "codigo" to NomeId; Order -2 writes it before properties that have no
 * Order.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdCodigo : NomeId
    {

        [JsonProperty("codigo", Order = -2)]
        public int? Codigo { get; set; }

    }
}
