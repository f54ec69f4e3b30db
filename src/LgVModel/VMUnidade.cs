/*
 * Extends NomeIdEmpresa with optional "cidade" and "estado" ids and their names. The ids are
 * nullable, so an absent key stays null rather than 0.
 */
using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{
    /// <summary>
    /// Classe que representa VMUnidade utilizado em filtro
    /// </summary>
    public class VMUnidade : NomeIdEmpresa
    {

        [JsonProperty("cidade")]
        public int? IdCidade { get; set; }

        [JsonProperty("cidade_nome")]
        public string NomeCidade { get; set; }

        [JsonProperty("estado")]
        public int? IdEstado { get; set; }

        [JsonProperty("estado_nome")]
        public string Estado { get; set; }

    }
}
