/*
 * Entity linking a record to one user.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  public class PapelUsuario : LgIdEntity
  {
    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int IdUsuario { get; set; }
    /// <summary>
    /// Navigation target named by the ForeignKey attribute on IdUsuario.
    /// </summary>
    public virtual Usuario Usuario { get; set; }
  }
}
