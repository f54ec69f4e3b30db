namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela TRILHA_EMPRESA no banco de dados. 
  /// Esta tabela armazena as relações de 'automatização' entre departamentos e cursos de uma trilha.
  /// </summary>
  public class TrilhaEmpresa : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a chave primária da tabela Trilha (FK).
    /// </summary>
    [JsonProperty("trilha_id")]
    public int IdTrilha { get; set; }

    /// <summary>
    /// Obtém ou define a chave primária na tabela Empresa (FK).
    /// </summary>
    [JsonProperty("empresa_id")]
    public int? IdEmpresa { get; set; }
  }
}
