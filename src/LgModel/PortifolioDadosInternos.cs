using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  /// <summary>
  /// Classe de modelo para DadosInternosPortifolio no banco de dados. 
  /// </summary>
  public class PortifolioDadosInternos : LgIdEntity
  {
    /// <summary>
    /// Obtem ou seta a propriedade IdUsuario chave da tabela Usuario
    /// </summary>
    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int IdUsuario { get; set; }
    /// <summary>
    /// Propriedade Usuario com metodo de retorno de consulta dos objetos setados como virtual
    /// carregados de consultas do model Usuario
    /// </summary>
    [JsonIgnore]
    public virtual Usuario Usuario { get; set; }
  }
}
