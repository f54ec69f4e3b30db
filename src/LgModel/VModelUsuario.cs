using System.ComponentModel.DataAnnotations;

namespace LgModel
{
  /// <summary>
  /// Classe que representa o modelo de visualização do Usuário.
  /// </summary>
  public class VModelUsuario
  {
    /// <summary>
    /// Identificador da tabela de Usuario.
    /// </summary>
    [Key]
    public int IdPessoa { get; set; }

    /// <summary>
    /// Id da Posição na tabela 'Posicao'.
    /// </summary>
    public int? IdPosicao { get; set; }

    /// <summary>
    /// Id da Empresa na tabela 'Empresa'.
    /// </summary>
    public int? IdEmpresa { get; set; }

    /// <summary>
    /// Id do Departamento na tabela 'Departamento'.
    /// </summary>
    public int? IdDepartamento { get; set; }

    /// <summary>
    /// Id do Cargo na tabela 'CARGO'.
    /// </summary>
    public int? IdCargo { get; set; }

    /// <summary>
    /// Id do Centro de Custo na tabela de CENTRO_DE_CUSTO.
    /// </summary>
    public int? IdCentroCusto { get; set; }
  }
}
