/*
 * Maps each row of the AprovadorVaga table with the same shape as AprovadorTreinamento. Only the
 * department id is nullable, and each column appears under a short JSON key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;


namespace LgModel
{
    [Table("AprovadorVaga")]
    public class AprovadorVaga : LgIdEntity
    {
        [JsonProperty("departamento")]
        public int? IdDepartamento { get; set; }

        [JsonProperty("cargo")]
        public int IdCargo { get; set; }

        [JsonProperty("usuario")]
        public int IdUsuario { get; set; }

        [JsonProperty("tipo")]
        public string Tipo { get; set; }
    }
}
