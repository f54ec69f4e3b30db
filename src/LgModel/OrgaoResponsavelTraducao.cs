/*
 * Stores the description of one OrgaoResponsavel in one language, with at most 100 characters.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    public class OrgaoResponsavelTraducao : LgIdEntity
    {
        /// <summary>
        /// Foreign key for the OrgaoResponsavel navigation; because it is Required, every
        /// translation must name a body.
        /// </summary>
        [Required]
        [ForeignKey("OrgaoResponsavel")]
        [JsonProperty("orgaoResponsavel")]
        public int IdOrgaoResponsavel { get; set; }
        public virtual OrgaoResponsavel OrgaoResponsavel { get; set; }

        [Required]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        /// <summary>
        /// Over 100 characters fails validation, and the MaxLength also sets the column size.
        /// </summary>
        [Required]
        [MaxLength(100)]
        [JsonProperty("descricao")]
        public string Descricao { get; set; }
    }
}
