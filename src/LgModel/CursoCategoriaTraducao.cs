/*
 * Stores one CursoCategoria name for one language in table T_CursoCategoriaTraducao.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("T_CursoCategoriaTraducao")]
    public class CursoCategoriaTraducao : LgIdEntity
    {
        [JsonProperty("curso_categoria_id")]
        public int IdCursoCategoria { get; set; }

        /// <summary>
        /// Neither virtual nor JsonIgnore, so Newtonsoft serializes whatever category object it
        /// holds alongside the id.
        /// </summary>
        public CursoCategoria CursoCategoria { get; set; }

        [JsonProperty("idioma_id")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
