/*
 * Assigns an instructor to an extracurricular course and to one specific instance of it. Both
 * instructor ids are nullable, so the instructor can be given as a Usuario id, an Instrutor id or
 * a free-text NomeInstrutor. The course and instance ids are required. Every navigation is
 * JsonIgnore, so JSON carries only ids and the name.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CursoExtracurricularInstrutor : LgIdEntity
    {
        [JsonProperty("curso_extracurricular_id")]
        [ForeignKey("CursoExtracurricular")]
        public int IdCursoExtracurricular { get; set; }

        [JsonIgnore]
        public virtual CursoExtracurricular CursoExtracurricular { get; set; }

        [JsonProperty("usuario_id")]
        [ForeignKey("Usuario")]
        public int? IdUsuario { get; set; }

        [JsonIgnore]
        public virtual Usuario Usuario { get; set; }


        [JsonProperty("instrutor_id")]
        [ForeignKey("Instrutor")]
        public int? IdInstrutor { get; set; }

        [JsonIgnore]
        public virtual Instrutor Instrutor { get; set; }

        [JsonProperty("instrutor_nome")]
        public string NomeInstrutor { get; set; }

        [JsonProperty("curso_extracurricular_especifico_id")]
        [ForeignKey("CursoExtracurricularEspecifico")]
        public int IdCursoExtracurricularEspecifico { get; set; }

        [JsonIgnore]
        public virtual CursoExtracurricularEspecifico CursoExtracurricularEspecifico { get; set; }
    }
}
