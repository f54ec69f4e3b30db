using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  /// <summary>
  /// Entidade que representa a tabela de Instrutor
  /// </summary>
  public class Instrutor : LgIdEntity
  {
    /// <summary>
    /// Propriedade de Nome do Instrutor
    /// </summary>
    [JsonProperty("nome")]
    public string Nome { get; set; }

    /// <summary>
    /// Propriedade de nome de tratamento
    /// </summary>
    [JsonProperty("nome_tratamento")]
    public string NomeTratamento { get; set; }

    /// <summary>
    /// Propriedade de Status do Instrutor
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Propriedade de email do Instrutor
    /// </summary>
    [JsonProperty("email")]
    public string Email { get; set; }

    /// <summary>
    /// Propriedade de observação do Instrutor
    /// </summary>
    [JsonProperty("observacao")]
    public string Observacao { get; set; }

    /// <summary>
    /// Propriedade Id do usuário gerado ao cadastrar o usuário do instrutor
    /// </summary>
    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int? IdUsuario 
    { 
      // Nullable link to the instructor's user account. Usuario is not virtual, so Entity
      // Framework will not lazy-load it. Load it explicitly with Include when it is needed.
      get; 
      set; 
    }

    /// <summary>
    /// Propriedade de usuário do instrutor
    /// </summary>
    public Usuario Usuario { get; set; }
  }
}
