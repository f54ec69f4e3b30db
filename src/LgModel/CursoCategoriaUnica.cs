/*
 * Links a course to a CategoriaUnica. Both ids are nullable and the properties start lowercase,
 * while JSON uses curso_id and categoria_unica_id.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CursoCategoriaUnica : LgIdEntity
    {
        [JsonProperty("curso_id")]
        public int? idCurso { get; set; }

        [JsonProperty("categoria_unica_id")]
        public int? idCategoriaUnica { get; set; }
    }
}
