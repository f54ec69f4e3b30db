using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
  /// <summary>
  /// Classe de modelo para a tabela TRILHA_RESTRICAO no banco de dados. 
  /// </summary>
  public class TrilhaEmpresaIndicadoPara : LgIdEntity
  {
    /// <summary>
    /// Id do TrilhaEmpresa
    /// </summary>
    [JsonProperty("trilha_empresa_id")]
    [ForeignKey("TrilhaEmpresa")]
    public int IdTrilhaEmpresa { get; set; }

    /// <summary>
    /// Obtém ou define a referência ao objeto TrilhaEmpresa.
    /// </summary>
    public virtual TrilhaEmpresa TrilhaEmpresa { get; set; }

    /// <summary>
    /// Id do Grupo Indicado
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    [ForeignKey("PublicoAlvo")]
    public int IdPublicoAlvo { get; set; }

    /// <summary>
    /// Obtém ou define a referência ao objeto PublicoAlvo.
    /// </summary>
    public virtual PublicoAlvo PublicoAlvo { get; set; }
  }
}
