/*
 * Links an extracurricular course and one of its specific instances to a category. The category
 * can be a CursoCategoria, a CategoriaUnica or both, since both of those ids are nullable, while
 * the two course ids are required. Navigations are virtual and bound by ForeignKey, and they carry
 * no JsonIgnore, so they serialize with the ids.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CursoExtracurricularCursoCategoria : LgIdEntity
    {
        [JsonProperty("curso_extracurricular_id")]
        [ForeignKey("CursoExtracurricular")]
        public int IdCursoExtracurricular { get; set; }

        public virtual CursoExtracurricular CursoExtracurricular { get; set; }

        [JsonProperty("curso_categoria_id")]
        [ForeignKey("CursoCategoria")]
        public int? IdCursoCategoria { get; set; }

        public virtual CursoCategoria CursoCategoria { get; set; }

        [JsonProperty("categoria_unica_id")]
        [ForeignKey("CategoriaUnica")]
        public int? IdCategoriaUnica { get; set; }

        public virtual CategoriaUnica CategoriaUnica { get; set; }

        [JsonProperty("curso_extracurricular_especifico_id")]
        [ForeignKey("CursoExtracurricularEspecifico")]
        public int IdCursoExtracurricularEspecifico { get; set; }

        public virtual CursoExtracurricularEspecifico CursoExtracurricularEspecifico { get; set; }
    }
}
