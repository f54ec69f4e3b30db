/*
 * Maps the Diretorias table, which pairs a department id with a diretoria id.
 */
using LgModel;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("Diretorias")]
    public class Diretorias : LgEntity
    {
        /// <summary>
        /// Part of a composite key: Column Order puts the department id first and IdDiretoria
        /// second.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [JsonProperty("id_departamento")]
        public int IdDepartamento { get; set; }

        [Key]
        [Column(Order = 1)]
        [JsonProperty("id_diretoria")]
        public int IdDiretoria { get; set; }
    }
}
