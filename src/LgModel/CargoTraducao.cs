/*
 * Maps a cargo translation row, a name for one cargo id in one idioma id, to the CargoTraducao
 * table and to the JSON keys cargo, idioma and nome.
 */
namespace LgModel
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Selsalio.Arquitetura.Model;
    using Newtonsoft.Json;

    [Table("CargoTraducao")]
    public class CargoTraducao : LgIdEntity
    {
        [JsonProperty("cargo")]
        public int IdCargo { get; set; }
        
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
