namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Armazena informações sobre e-mails agendados
  /// </summary>
  public class MensagemEmailAgendada : LgIdEntity
  {
    /// <summary>
    /// Destinatario da mensagem
    /// </summary>
    [JsonProperty("destinatario")]
    public string Destinatario { get; set; }

    /// <summary>
    /// Título da mensagem
    /// </summary>
    [JsonProperty("assunto")]
    public string Assunto { get; set; }

    /// <summary>
    /// Corpo da mensagem
    /// </summary>
    [JsonProperty("corpo_do_email")]
    public string CorpoDoEmail { get; set; }

    /// <summary>
    /// Corpo da escrito da mensagem
    /// </summary>
    [JsonProperty("body_text")]
    public string BodyText { get; set; }

    /// <summary>
    /// Corpo da escrito em HTML da mensagem
    /// </summary>
    [JsonProperty("body_html")]
    public string BodyHtml { get; set; }

    /// <summary>
    /// Corpo do calendário em HTML da mensagem
    /// </summary>
    [JsonProperty("body_calendar")]
    public string BodyCalendar { get; set; }

    /// <summary>
    /// Data e hora para a mensagem ser enviada
    /// </summary>
    [JsonProperty("enviar_em")]
    public System.DateTime? EnviarEm { get; set; }
  }
}
