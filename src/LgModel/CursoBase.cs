namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  /// <summary>
  /// Representa a entidade que deu origem a um curso
  /// </summary>
  public class CursoBase : LgIdEntity
  {
  }
}
