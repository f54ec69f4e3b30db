/*
 * Holds a category with an optional parent and optional links to a course category and a content
 * category, and maps each property to a snake_case JSON key for Newtonsoft.
 */
using Selsalio.Arquitetura.Model;
using LgVModel;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class CategoriaUnica : LgIdEntity
    {
        [JsonProperty("cor")]
        public string Cor { get; set; }

        [JsonProperty("categoria_pai_id")]
        public int? IdCategoriaPai { get; set; }

        [JsonProperty("curso_categoria_id")]
        public int? IdCursoCategoria { get; set; }

        [JsonProperty("conteudo_categoria_id")]
        public int? IdConteudoCategoria { get; set; }

        /// <summary>
        /// Plain flags that are independent of the nullable ids above.
        /// </summary>
        [JsonProperty("curso")]
        public bool Curso { get; set; }

        [JsonProperty("conteudo")]
        public bool Conteudo { get; set; }

        [JsonProperty("origem")]
        public string Origem { get; set; }
    }
}
