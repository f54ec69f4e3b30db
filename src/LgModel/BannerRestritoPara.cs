namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela BANNER_RESTRICAO no banco de dados. 
  /// </summary>
  public class BannerRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o  id do banner
    /// </summary>
    [JsonProperty("banner")]
    [ForeignKey("Banner")]
    public int IdBanner { get; set; }
    
    /// <summary>
    /// Obtém ou define o  objeto banner
    /// </summary>
    public virtual Banner Banner { get; set; }

    /// <summary>
    /// Obtém ou define o  id do público alvo
    /// </summary>
    [JsonProperty("publico_alvo")]
    [ForeignKey("PublicoAlvo")]
    public int IdPublicoAlvo { get; set; }

    /// <summary>
    /// Obtém ou define o  objeto publico alvo
    /// </summary>
    public virtual PublicoAlvo PublicoAlvo { get; set; }
  }
}
