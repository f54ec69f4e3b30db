using Selsalio.Arquitetura.Model;
using LgEnumeradores;

namespace LgModel
{
  /// <summary>
  /// Classe que representa a posição de um usuário no sistema.
  /// </summary>
  public class Posicao : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define a chave da tabela de Empresa.
    /// </summary>
    public int? IdEmpresa { get; set; }

    /// <summary>
    /// Obtém ou define a chave da tabela de Departamento.
    /// </summary>
    public int? IdDepartamento { get; set; }

    /// <summary>
    /// Obtém ou define a chave da tabela de Cargo.
    /// </summary>
    public int? IdCargo { get; set; }

    /// <summary>
    /// Obtém ou define a chave self da tabela de Posição.
    /// </summary>
    public int? IdPai { get; set; }

    /// <summary>
    /// Obtém ou define a hierarquia da posição.
    /// </summary>
    public string Hierarquia { get; set; }
  }
}
