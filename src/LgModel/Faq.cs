namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  using LgEnumeradores;

  using System.ComponentModel.DataAnnotations.Schema;


  /// <summary>
  /// Classe de modelo para a tabela FAQ no banco de dados. 
  /// </summary>
  public class Faq : LgIdEntity
  {      
    /// <summary>
    /// Obtém ou define o status do faq.
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Obtém ou define o tipo do faq.
    /// </summary>
    [JsonProperty("tipo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Obtém ou define a visibilidade do faq.
    /// </summary>
    [JsonProperty("visibilidade")]
    public string Visibilidade { get; set; }
  }
}
