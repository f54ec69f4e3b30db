namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe que representa um Grupo de Acesso no modelo
  /// </summary>
  public class GrupoAcesso : LgIdEntity
  {
    /// <summary>
    /// Status de visibilidade do grupo de acesso
    /// </summary>
    [JsonProperty("visivel")]
    public bool Visivel { get; set; }

    /// <summary>
    /// Indica se o grupo de acesso pode cadastrar conteúdo público
    /// </summary>
    [JsonProperty("pode_cadastrar_conteudo_publico")]
    public bool? PodeCadastrarConteudoPublico { get; set; }
  }
}
