using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  /// <summary>
  /// Tipos de Conteúdo que podem ser inscritos automaticamente por publico
  /// </summary>
  [Table("InscricaoAutomaticaConteudo")]
  public class InscricaoAutomatica : LgIdEntity
  {
    /// <summary>
    /// Tipo do Conteudo
    /// </summary>
    [JsonProperty("conteudo_tipo")]
    public string TipoConteudo { get; set; }

    /// <summary>
    /// Id do Conteudo
    /// </summary>
    [JsonProperty("conteudo_id")]
    public int IdConteudo { get; set; }

    /// <summary>
    /// Publico alvo do conteudo
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    [ForeignKey("PublicoAlvo")]
    public int IdPublicoAlvo { get; set; }

    /// <summary>
    /// Publico Alvo do conteudo
    /// </summary>
    public virtual PublicoAlvo PublicoAlvo { get; set; }
  }
}
