/*
 * Carries an integer id and four independent booleans, each keyed "enviar_comunicado_" plus a
 * suffix. A missing key deserializes as false, because no constructor sets other defaults.
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class TrilhaEnvioComunicado
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("enviar_comunicado_inscricao")]
        public bool EnviarComunicadoInscricao { get; set; }

        [JsonProperty("enviar_comunicado_inativacao")]
        public bool EnviarComunicadoInativacao { get; set; }

        [JsonProperty("enviar_comunicado_atualizacao")]
        public bool EnviarComunicadoAtualizacao { get; set; }

        [JsonProperty("enviar_comunicado_visibilidade")]
        public bool EnviarComunicadoVisibilidade { get; set; }
    }
}
