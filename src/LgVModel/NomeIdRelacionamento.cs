using Newtonsoft.Json;

namespace LgVModel
{
    /// <summary>
    /// Classe que representa as propriedades básica de uma entidade, com id, nome, código e relacionamento e entidade relacionada
    /// </summary>
    public class NomeIdRelacionamento : NomeIdEmpresa
    {
        /// <summary>
        /// Id and name of the related entity; both may be null when there is none.
        /// </summary>
        [JsonProperty("entidade_id")]
        public int? IdEntidade { get; set; }

        [JsonProperty("entidade_nome")]
        public string NomeEntidade { get; set; }
    }
}
