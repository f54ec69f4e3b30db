namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela FAQ_RESTRICAO no banco de dados. 
  /// </summary>
  public class FaqRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o id do faq em questão
    /// </summary>
    [JsonProperty("faq_id")]
    public int IdFaq { get; set; }

    /// <summary>
    /// Obtém ou define o id do público alvo em questão
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
