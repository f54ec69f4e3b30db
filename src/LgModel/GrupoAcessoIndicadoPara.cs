namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;
  /// <summary>
  /// Armazena informações dos grupos de acesso indicados para algum outro registro
  /// </summary>
  public class GrupoAcessoIndicadoPara : LgIdEntity
  {
    /// <summary>
    /// Id do Grupo de Acesso
    /// </summary>
    [JsonProperty("grupo_acesso_id")]
    public int IdGrupoAcesso { get; set; }

    /// <summary>
    /// Id do Grupo Indicado
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
