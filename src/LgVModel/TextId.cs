using LgVModel;
using Newtonsoft.Json;

namespace LgVModel
{
    /// <summary>
    /// Classe que representa a view Select2 da biblioteca
    /// https://select2.org/
    /// </summary>
    public class TextId
    {
        /// <summary>
        /// Select2 reads items by the lower-case keys "id" and "text".
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
