namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela FORUM_SUBTEMA_RESTRICAO no banco de dados. 
  /// Esta tabela armazena as restrições de grupos em sub-assuntos do Fórum.
  /// </summary>
  [Table("ForumSubtemaRestricao")]
  public class ForumSubtemaRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o Id da restrição. 
    /// </summary>
    [JsonProperty("restricao_id")]
    public int IdRestricao { get; set; }

    /// <summary>
    /// Obtém ou define o Tipo de restrição que armazena as informações sobre 
    /// 'confidencialidade' do FORUM_SUBTEMA.
    /// </summary>
    [JsonProperty("tipo_restricao")]
    public string Tipo { get; set; }

    /// <summary>
    /// Obtém ou define o Id (FK) do Assunto (pai) na tabela FORUM_SUBTEMA.
    /// </summary>
    [JsonProperty("forum_subtema_id")]
    public int? IdForumSubtema { get; set; }
  }
}
