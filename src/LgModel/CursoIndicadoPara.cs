namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela CURSO_INDICADO_PARA no banco de dados. 
  /// </summary>
  public class CursoIndicadoPara : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o id do curso a ser indicado 
    /// </summary>
    [JsonProperty("curso_id")]
    public int IdCurso { get; set; }

    /// <summary>
    /// Obtém ou define o  id do público alvo
    /// </summary>
    [JsonProperty("publico_alvo_id")]
    public int IdPublicoAlvo { get; set; }
  }
}
