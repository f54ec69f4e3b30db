/*
 * Maps each row of the AprovadorTreinamento table to an entity whose columns appear under short
 * JSON keys. The department id may be null, while the cargo and usuario ids are plain integers.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;


namespace LgModel
{
    [Table("AprovadorTreinamento")]
    public class AprovadorTreinamento : LgIdEntity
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
