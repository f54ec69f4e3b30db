namespace LgModel
{
  using Selsalio.Arquitetura.Model;
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// Classe que representa qualquer tipo de conteúdo que é gravado de forma base.
  /// </summary>
  public class ConteudoBase : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o tipo de conteúdo.
    /// </summary>
    [JsonProperty("tipo_de_conteudo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Obtém ou define o status do conteúdo.
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Obtém ou define a visibilidade do conteúdo.
    /// </summary>
    [JsonProperty("visibilidade")]
    public string Visibilidade { get; set; }

    /// <summary>
    /// Obtém ou define o grupo ao qual esse arquivo pertence.
    /// </summary>
    [JsonProperty("grupo")]
    public string Grupo { get; set; }

    /// <summary>
    /// Obtém ou define a data de publicação.
    /// </summary>
    [JsonProperty("data_da_publicacao")]
    public DateTime DataPublicacao { get; set; }

    /// <summary>
    /// Obtém ou define uma variável que indica se o arquivo deve ser compartilhado no facebook ou não.
    /// </summary>
    [JsonProperty("compatilhar_no_facebook")]
    public bool CompartilharFacebook { get; set; }

    /// <summary>
    /// Obtém ou define o identificador do usuário que cadastrou o recurso no sistema.
    /// </summary>
    [JsonProperty("usuario")]
    public int? IdUsuario { get; set; }

    /// <summary>
    /// Obtém ou define o identificador único do conteúdo.
    /// </summary>
    [JsonProperty("identificador")]
    public Guid Identificador { get; set; }
  }
}
