/*
 * Stores a cargo's name per language in T_CargoTraducao, keyed on the pair of cargo id and
 * language id rather than a single id.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("T_CargoTraducao")]
    public class T_CargoTraducao : LgEntity
    {
        /// <summary>
        /// First part of the composite key; one cargo can have many rows, one per language.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [JsonProperty("cargo")]
        public int IdCargo { get; set; }

        [Key]
        [Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
