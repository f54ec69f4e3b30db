/*
 * Holds the title and description of a TrilhaEscola in one idioma. Rows are keyed by
 * IdTrilhaEscola followed by IdIdioma, so each escola has at most one row per idioma.
 */
using Selsalio.Arquitetura.Model;

using Newtonsoft.Json;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("T_TrilhaEscolaTraducao")]
    public class TrilhaEscolaTraducao : LgEntity
    {
        [Key, Column(Order = 0)]
        [JsonProperty("trilha_escola")]
        public int IdTrilhaEscola { get; set; }

        [Key, Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("titulo")]
        public string Titulo { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }
    }
}
