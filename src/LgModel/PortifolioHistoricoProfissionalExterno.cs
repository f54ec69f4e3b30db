namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  /// <summary>
  /// Classe que representa o histórico profissional externo.
  /// </summary>
  [Table("PortHistoProfiExterno")]
  public class PortifolioHistoricoProfissionalExterno : LgIdEntity
  {
  }
}
