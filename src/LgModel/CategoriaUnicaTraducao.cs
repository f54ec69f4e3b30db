/*
 * Stores one translated name and description of a CategoriaUnica for one language in table
 * T_CategoriaUnicaTraducao, linked back only through the plain int IdCategoriaUnica with no
 * navigation property.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("T_CategoriaUnicaTraducao")]
    public class CategoriaUnicaTraducao : LgIdEntity
    {
        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }

        [JsonProperty("idioma_id")]
        public int IdIdioma { get; set; }

        [JsonProperty("categoria_unica_id")]
        public int IdCategoriaUnica { get; set; }
    }
}
