/*
 * Maps one row of the CursoResponsavelCurso table, linking a course id to a responsible role id,
 * with JSON names equal to the property names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso
{
    [Table("CursoResponsavelCurso")]
    public class CursoResponsavelCurso : LgEntity
    {
        [Key]
        [JsonProperty("IdCurso")]
        public int IdCurso { get; set; }
        [JsonProperty("IdResponsavelCurso")]
        public int IdResponsavelCurso { get; set; }
    }
}
