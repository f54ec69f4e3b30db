namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  /// <summary>
  /// Classe do modelop do grupo de acesso. Armazenas as informações de todos os grupos de acesso cadastrados no sistema.
  /// </summary>
  public class PublicoAlvoTraducao : LgIdEntity
  {
    
    /// <summary>
    /// Obtem ou Id do público Alvo
    /// </summary>
    [ForeignKey("PublicoAlvo")]
    public int IdPublicoAlvo { get; set; }
    /// <summary>
    /// Obtém ou define o nome do identificador do Idioma.
    /// </summary>
    public int IdIdioma { get; set; }

    /// <summary>
    /// Obtém ou define o nome do registro.
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Obtém ou define o grupo de acesso pai.
    /// </summary>
    public virtual PublicoAlvo PublicoAlvo { get; set; }
  }
}
