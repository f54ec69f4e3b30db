/*
 * Entity holding a user's portfolio contact links (blog, site, social profiles), serialized to
 * JSON under lowercase keys.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  public class PortifolioContato : LgIdEntity
  {
    [JsonProperty("blog")]
    public string Blog { get; set; }

    [JsonProperty("site")]
    public string Site { get; set; }

    [JsonProperty("linkedin")]
    public string Linkedin { get; set; }

    [JsonProperty("twitter")]
    public string Twitter { get; set; }

    [JsonProperty("facebook")]
    public string Facebook { get; set; }

    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int IdUsuario { get; set; }
    /// <summary>
    /// JsonIgnore keeps the user object out of JSON, so clients see only usuario_id.
    /// </summary>
    [JsonIgnore]
    public Usuario Usuario { get; set; }
  }
}
