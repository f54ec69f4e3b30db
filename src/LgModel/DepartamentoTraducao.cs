/*
 * Maps a department translation row, a name for one departamento id in one idioma id, to the
 * DepartamentoTraducao table and to the JSON keys departamento, idioma and nome.
 */
namespace LgModel
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Selsalio.Arquitetura.Model;
    using Newtonsoft.Json;

    [Table("DepartamentoTraducao")]
    public class DepartamentoTraducao : LgIdEntity
    {
        [JsonProperty("departamento")]
        public int IdDepartamento { get; set; }
        
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
