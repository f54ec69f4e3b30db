/*
 * Maps a prize record for Json.NET, with image, sharing flag, status and visibility strings,
 * publication date, category id and a Guid identifier. PremioRestritoPara links these prizes to
 * target audiences.
 */
namespace LgModel
{
    using Selsalio.Arquitetura.Model;

    using Newtonsoft.Json;

    using System;

    public class Premio : LgIdEntity
    {
        [JsonProperty("imagem")]
        public string Imagem { get; set; }

        [JsonProperty("compartilhar_no_facebook")]
        public bool CompartilharFacebook { get; set; }

        [JsonProperty("status")]
        public string PremioStatus { get; set; }

        [JsonProperty("visibilidade")]
        public string Visibilidade { get; set; }

        /// <summary>
        /// Non-nullable, so a payload without data_de_publicacao leaves the default DateTime value
        /// rather than null.
        /// </summary>
        [JsonProperty("data_de_publicacao")]
        public DateTime DataDePublicacao { get; set; }

        [JsonProperty("categoria_id")]
        public int IdCategoria { get; set; }

        [JsonProperty("identificador")]
        public Guid Identificador { get; set; }
    }
}
