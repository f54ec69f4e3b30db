namespace LgModel
{
  using Selsalio.Arquitetura.Model;
  using Newtonsoft.Json;
  /// <summary>
  /// Classe que representa um relacionamento entre um grupo de usuários e um PdI.
  /// </summary>
  public class TrilhaRestritaPara : LgIdEntity
  {

    /// <summary>
    /// Obtém ou define a referência ao PdI de origem da restrição.
    /// </summary>
    [JsonProperty("trilha_id")]
    public int IdTrilha { get; set; }

    /// <summary>
    /// Obtém ou define a referência ao grupo de acesso onde o PdI pode ser empregado com os seus cursos.
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
