using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{
    /// <summary>
    /// Classe que representa as propriedades de um estado
    /// estado {
    ///     "id": 10,
    ///     "nome": "maraba end",
    ///     "sigla": "AA",
    ///     "pais_id": 0,
    ///     "pais_nome": "BRASIL"
    /// }
    /// </summary>
    public class EstadoPais
    {
        /// <summary>
        /// Serialized with the upper-case key "Id", unlike the lower-case keys below.
        /// </summary>
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("sigla")]
        public string Sigla { get; set; }

        /// <summary>
        /// Country id; the sample above shows 0 alongside a country name.
        /// </summary>
        [JsonProperty("pais_id")]
        public int IdPais { get; set; }

        [JsonProperty("pais_nome")]
        public string NomePais { get; set; }

    }
}
