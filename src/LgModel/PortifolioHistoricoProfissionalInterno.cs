namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe que representar o histórico profissional do usuário.
  /// </summary>
  [Table("PortHistoProfiInterno")]
  public class PortifolioHistoricoProfissionalInterno : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a descrição das principais realizações feitas na empresa.
    /// </summary>
    [JsonProperty("principais_realizacoes_na_empresa")]
    public string PrincipaisRealizacoesNaEmpresa { get; set; }

    /// <summary>
    /// Obtém ou define o identificador do usuário proprietário do histórico profissional interno (FK).
    /// </summary>
    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int IdUsuario { get; set; }

    /// <summary>
    /// Obtem ou seta a navegação para o usuário referente ao currículo do usuário.
    /// </summary>
    [JsonIgnore]
    public virtual Usuario Usuario { get; set; }
  }
}
