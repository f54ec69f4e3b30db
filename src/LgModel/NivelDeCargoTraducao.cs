/*
 * Holds the name of a company cargo level in one language. The class is named
 * NivelDeCargoTraducao, but it maps to the EmpresaCargoNivelTraducao table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("EmpresaCargoNivelTraducao")]
    public class NivelDeCargoTraducao : LgIdEntity
    {
        [JsonProperty("nivel_cargo")]
        public int IdEmpresaCargoNivel { get; set; }

        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
