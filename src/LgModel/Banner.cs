namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para os banners da página principal. 
  /// Cada banner pode direcionar para uma URL diferente.
  /// </summary>
  [Table("BannerPaginaInicial")]
  public class Banner : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a propriedade para o url que o banner irá redirecionar usuário
    /// </summary>
    [JsonProperty("url")]
    public string UrlLink { get; set; }

    /// <summary>
    /// Obtém ou define a propriedade para saber se vai abrir em nova janela ou não
    /// </summary>
    [JsonProperty("nova_janela")]
    public bool NovaJanela { get; set; }

    /// <summary>
    /// Obtém ou define a propriedade para saber se é padrão (base) ou não
    /// </summary>
    [JsonProperty("padrao")]
    public bool Padrao { get; set; }
  }
}
