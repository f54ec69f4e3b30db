/*
 * Stores one testimonial in the PortifolioDepoimento table. It links the portfolio owner, a
 * curriculo and the owner's cargo to an author and the author's cargo, and keeps the relationship
 * between them, the testimonial text and a status.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("PortifolioDepoimento")]
    public class PortifolioDepoimento : LgIdEntity
    {
        /// <summary>
        /// The user whose portfolio receives the testimonial, kept apart from IdAutor, the user who
        /// writes it.
        /// </summary>
        [JsonProperty("usuario")]
        public int IdUsuario { get; set; }

        [JsonProperty("curriculo")]
        public int IdCurriculo { get; set; }

        [JsonProperty("usuario_cargo")]
        public int IdUsuarioCargo { get; set; }

        [JsonProperty("autor_cargo")]
        public int IdAutorCargo { get; set; }

        [JsonProperty("autor")]
        public int IdAutor { get; set; }

        /// <summary>
        /// Free text for how the author relates to the user; it is not a foreign key.
        /// </summary>
        [JsonProperty("vinculo")]
        public string Vinculo { get; set; }

        [JsonProperty("depoimento")]
        public string Depoimento { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
