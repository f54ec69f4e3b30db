/*
 * Stores an OrgaoResponsavel description per language. It has a composite key of body id and
 * language id, so each body has at most one description per language.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    public class T_OrgaoResponsavelTraducao : LgEntity
    {
        /// <summary>
        /// Column Order 0 puts the body id first in the composite key.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [JsonProperty("empresa")]
        public int IdOrgaoResponsavel { get; set; }

        [Key]
        [Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }
    }
}
