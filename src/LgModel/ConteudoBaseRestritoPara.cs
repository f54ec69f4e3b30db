namespace LgModel
{
  using Selsalio.Arquitetura.Model;
  using Newtonsoft.Json;
  /// <summary>
  /// Classe que representa um grupo de acesso em um conteúdo.
  /// </summary>
  public class ConteudoBaseRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a propriedade que armazena o identificador do conteúdo
    /// </summary>
    [JsonProperty("conteudo_id")]
    public int IdConteudoBase { get; set; }

    /// <summary>
    /// Obtém ou define a propriedade que armazena o identificador do grupo de acesso
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
