/*
 * Maps a cost centre that belongs to one company, identified by the company's integer id.
 */
using System.Diagnostics.CodeAnalysis;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    public class CentroCusto : LgIdEntity
    {
        /// <summary>
        /// Excluded from code coverage tools only; it still maps and serializes.
        /// </summary>
        [JsonProperty("identificador_cliente")]
        [ExcludeFromCodeCoverage]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("empresa")]
        public int IdEmpresa { get; set; }
    }

}
