namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela DESTAQUE_RESTRICAO no banco de dados. 
  /// </summary>
  public class DestaqueRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o  id do destaque
    /// </summary>
    [JsonProperty("destaque_id")]
    public int IdDestaque { get; set; }

    /// <summary>
    /// Obtém ou define o  id do público alvo
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
