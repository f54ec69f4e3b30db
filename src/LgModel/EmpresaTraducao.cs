/*
 * Maps company name translations to T_EmpresaTraducao. Unlike CargoTraducao, a row is identified
 * by a composite key of IdEmpresa followed by IdIdioma, so each company has at most one name per
 * idioma.
 */
namespace LgModel
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Selsalio.Arquitetura.Model;
    using Newtonsoft.Json;

    [Table("T_EmpresaTraducao")]
    public class EmpresaTraducao : LgEntity
    {
        [Key, Column(Order = 0)]
        [JsonProperty("empresa")]
        public int IdEmpresa { get; set; }

        [Key, Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
