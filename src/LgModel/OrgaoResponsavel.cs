/*
 * Maps a responsible body with an optional numeric code and a required status.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace LgModel
{
    public class OrgaoResponsavel : LgIdEntity
    {
        [JsonProperty("codigo")]
        [ExcludeFromCodeCoverage]
        public int? Codigo { get; set; }

        /// <summary>
        /// Required, so a null status fails DataAnnotations validation before the entity is saved.
        /// </summary>
        [JsonProperty("status")]
        [ExcludeFromCodeCoverage]
        [Required]
        public string Status { get; set; }
    }
}
