/*
 * A JSON view of a course category joined with one translation, giving the id, the name in that
 * language, the color, the optional parent id and the language id.
 */
using Newtonsoft.Json;

namespace LgModel
{
    public class VMCursoCategoria
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("cor")]
        public string Cor { get; set; }

        [JsonProperty("categoria_pai_id")]
        public int? IdCategoriaPai { get; set; }

        [JsonProperty("idioma_id")]
        public int IdIdioma { get; set; }

    }
}
