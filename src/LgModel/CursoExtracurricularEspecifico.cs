/*
 * A specific instance of an extracurricular course, stored in table
 * CursoExtracurricularEspecifico, with a required link to its course and an optional numeric
 * Identificador; the course navigation is JsonIgnore, so JSON carries only the id.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("CursoExtracurricularEspecifico")]
    public class CursoExtracurricularEspecifico : LgIdEntity
    {
        [JsonProperty("curso_extracurricular_id")]
        [ForeignKey("CursoExtracurricular")]
        public int IdCursoExtracurricular { get; set; }

        [JsonIgnore]
        public virtual CursoExtracurricular CursoExtracurricular { get; set; }

        [JsonProperty("identificador")]
        public int? Identificador { get; set; }
    }
}
