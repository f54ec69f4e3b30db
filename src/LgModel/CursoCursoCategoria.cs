/*
 * Join entity between Curso and CursoCategoria: each row pairs one course with one category
 * through required int keys. ForeignKey binds those keys to virtual navigations, which lack
 * JsonIgnore and so serialize too.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CursoCursoCategoria : LgIdEntity
    {
        [JsonProperty("curso_id")]
        [ForeignKey("Curso")]
        public int IdCurso { get; set; }

        public virtual Curso Curso { get; set; }

        [JsonProperty("curso_categoria_id")]
        [ForeignKey("CursoCategoria")]
        public int IdCursoCategoria { get; set; }

        public virtual CursoCategoria CursoCategoria { get; set; }
    }
}
