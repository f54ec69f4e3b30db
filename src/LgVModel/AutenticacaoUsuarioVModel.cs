/*
 * Carries two strings, serialized by Json.NET under the keys "usuario" and "senha".
 */
using Newtonsoft.Json;

namespace LgVModel
{
    public class AutenticacaoUsuarioVModel
    {
        [JsonProperty("usuario")]
        public string Usuario { get; set; }

        [JsonProperty("senha")]
        public string Senha { get; set; }
    }
}
