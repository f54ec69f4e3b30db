/*
 * Stores one cost centre's name in one language, so each pair of cost centre id and language id
 * carries its own name in the CentroCustoTraducao table.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("CentroCustoTraducao")]
    public class CentroCustoTraducao : LgIdEntity
    {
        [JsonProperty("CentroCusto")]
        public int IdCentroCusto { get; set; }
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }
        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
