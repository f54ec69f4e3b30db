using LgEnumeradores;
using Newtonsoft.Json;

namespace LgModel
{
  /// <summary>
  /// Classe apelido para Portifolio
  /// </summary>
  public class VMAlunoPortifolio : VMAluno
  {
    /// <summary>
    /// Propriedade para Id do Portifolio
    /// </summary>
    [JsonProperty("IdPortifolio")]
    public int IdPortifolio { get; set; }
  }
}
