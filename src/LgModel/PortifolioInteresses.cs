namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe que representa os interesses do usuario para o portifólio.
  /// </summary>
  public class PortifolioInteresses : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define as aspirações do usuário.
    /// </summary>
    [JsonProperty("aspiracoes")]
    public string Aspiracoes { get; set; }
  }
}
