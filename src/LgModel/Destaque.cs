namespace LgModel
{
  using System;

  using Selsalio.Arquitetura.Model;

  using LgEnumeradores;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela DESTAQUE no banco de dados. 
  /// </summary>
  public class Destaque : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o tipo de conteúdo que estará em destaque
    /// </summary>
    [JsonProperty("tipo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Obtém ou define o id do conteúdo que estará em destaque
    /// </summary>
    [JsonProperty("conteudo_id")]
    public int IdConteudo { get; set; }

    /// <summary>
    /// Obtém ou define o destaque da posição na página
    /// </summary>
    [JsonProperty("posicao")]
    public int Posicao { get; set; }

    /// <summary>
    /// Obtém ou define a data do início para o destaque
    /// </summary>
    [JsonProperty("inicio")]
    public DateTime? Inicio { get; set; }

    /// <summary>
    /// Obtém ou define a data de fim para o destaque
    /// </summary>
    [JsonProperty("fim")]
    public DateTime? Fim { get; set; }

    /// <summary>
    /// Obtém a relação da tabela 'configuracoes_home' com a tabela de Destaque.
    /// </summary>
    [JsonProperty("configuracoes_home_id")]
    public int? IdConfiguracoesHome { get; set; }
  }
}
