/*
 * Carries one registration request that pairs a responsible's matricula with a course id, with
 * JSON names equal to the property names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso
{
    public class VMResponsavelCursoCadastro
    {
        [JsonProperty("MatriculaResponsavel")]
        public string MatriculaResponsavel { get; set; }
        [JsonProperty("IdCurso")]
        public int IdCurso { get; set; }
    }
}
