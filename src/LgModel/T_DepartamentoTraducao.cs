/*
 * Stores a department's name per language in T_DepartamentoTraducao. The composite key of
 * department id and language id allows one name per language.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("T_DepartamentoTraducao")]
    public class T_DepartamentoTraducao : LgEntity
    {
        /// <summary>
        /// Column Order makes the department id the first part of the key and IdIdioma the second.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [JsonProperty("departamento")]
        public int IdDepartamento { get; set; }

        [Key]
        [Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
