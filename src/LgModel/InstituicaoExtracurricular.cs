/*
 * Entity for an extracurricular institution, serialized to JSON with snake_case keys.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
  public class InstituicaoExtracurricular : LgIdEntity
  {
    [JsonProperty("nome")]
    public string Nome { get; set; }
    /// <summary>
    /// Client identifier kept as text, not an integer key.
    /// </summary>
    [JsonProperty("identificador_cliente")]
    public string IdentificadorCliente { get; set; }
    [JsonProperty("status")]
    public string Status { get; set; }
  }
}
