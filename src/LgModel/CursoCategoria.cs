/*
 * A course category with a display color and an optional parent category id, so categories can
 * form a tree where a null IdCategoriaPai means no parent.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CursoCategoria : LgIdEntity
    {
        [JsonProperty("cor")]
        public string Cor { get; set; }

        [JsonProperty("categoria_pai_id")]
        public int? IdCategoriaPai { get; set; }
    }
}
