/*
 * A flat JSON row with an integer id and a name at three levels: the item itself, its "estado" and
 * its "pais". Unlike VMUnidade, it does not derive from NomeIdEmpresa. Its ids are non-nullable,
 * so a missing id reads as 0.
 */
using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{
    /// <summary>
    /// Classe que representa VMCidade utilizado em filtro
    /// </summary>
    public class VMCidade
    {

        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("estado_id")]
        public int IdEstado { get; set; }

        [JsonProperty("estado_nome")]
        public string NomeEstado { get; set; }

        [JsonProperty("pais_id")]
        public int IdPais { get; set; }

        [JsonProperty("pais_nome")]
        public string NomePais { get; set; }

    }
}
