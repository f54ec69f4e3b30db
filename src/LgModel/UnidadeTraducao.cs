/*
 * Maps unit name translations to EmpresaUnidadeTraducao as an LgIdEntity, with JSON keys unidade,
 * idioma and nome. T_UnidadeTraducao maps the T_ table with a composite key.
 */
namespace LgModel
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Selsalio.Arquitetura.Model;
    using Newtonsoft.Json;

    [Table("EmpresaUnidadeTraducao")]
    public class UnidadeTraducao : LgIdEntity
    {
        [JsonProperty("unidade")]
        public int IdEmpresaUnidade { get; set; }

        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
