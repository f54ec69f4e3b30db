/*
 * Stores a cost centre's name per language in T_CentroCustoTraducao. Its composite key of cost
 * centre id and language id allows one name per language.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("T_CentroCustoTraducao")]
    public class T_CentroCustoTraducao : LgEntity
    {
        /// <summary>
        /// Column Order 0 puts this id first in the key, ahead of IdIdioma.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [JsonProperty("centrocusto")]
        public int IdCentroCusto { get; set; }

        [Key]
        [Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }

}
