/*
 * Maps the EmpresaUnidade table as Unidade, a unit linked to an optional company and city through
 * nullable ids. JsonProperty renames its fields to identificador_cliente, empresa and cidade in
 * JSON.
 */
using Newtonsoft.Json;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace LgModel
{
    [Table("EmpresaUnidade")]
    public class Unidade : LgIdEntity
    {
        [JsonProperty("identificador_cliente")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("empresa")]
        public int? IdEmpresa { get; set; }

        [JsonProperty("cidade")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public int? IdCidade { get; set; }
    }
}
