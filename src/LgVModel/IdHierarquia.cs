/*
 * Pairs an integer with a string, serialized by Json.NET as lowercase "id" and "hierarquia".
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class IdHierarquia
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("hierarquia")]
        public string Hierarquia { get; set; }
    }
}
