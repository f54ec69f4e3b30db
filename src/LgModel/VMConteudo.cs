/*
 * A JSON view of a content item: its id, type, target audience, visibility, audience kind, linked
 * user count and whether rules exist. StringEnumConverter writes the three enums as their names
 * rather than numbers, and the id goes out under the key Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using LgEnumeradores;

namespace LgModel
{
    public class VMConteudo
    {
        [JsonProperty("Id")]
        public int IdConteudo { get; set; }

        [JsonProperty("tipo")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }

        [JsonProperty("publico_alvo")]
        public int IdPublicoAlvo { get; set; }

        [JsonProperty("visibilidade")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumVisibilidade Visibilidade { get; set; }

        [JsonProperty("quantidade_usuario_vinculado")]
        public int QuantidadeUsuarioVinculado { get; set; }

        [JsonProperty("tipo_publico")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumTipoDePublicoAlvo Tipo { get; set; }

        [JsonProperty("possui_regra")]
        public bool PossuiRegras { get; set; }
    }
}
