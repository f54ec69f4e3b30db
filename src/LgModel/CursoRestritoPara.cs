namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using LgEnumeradores;

  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;

  /// <summary>
  /// Classe de modelo para a tabela CURSO_RESTRITO_PARA no banco de dados. 
  /// </summary>
  public class CursoRestritoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a situação do público alvo selecionado 
    /// </summary>
    [JsonProperty("tipo")]
    [JsonConverter(typeof(StringEnumConverter))]
    public EnumCursoPublicoAlvoTipo Tipo { get; set; }

    /// <summary>
    /// Obtém ou define o  id do público alvo
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }

    /// <summary>  
    /// Obtém ou define o id do curso a ser sendo feita a restrição 
    /// </summary>  
    /// <remarks>pode ser nulo pois o registro não é obrigado a estar associado relacionado a um curso</remarks>
    [JsonProperty("curso_id")]
    public int? IdCurso { get; set; }
  }
}
