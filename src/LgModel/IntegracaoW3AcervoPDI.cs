using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;

namespace LgModel
{
  /// <summary>
  /// Classe que gerencia a informações de cursos criados por W3
  /// </summary>
  public class IntegracaoW3AcervoPDI : LgIdEntity
  {
    /// <summary>
    /// Identificador do treinamento externo na origem
    /// </summary>
    [JsonProperty("treinamento_externo_id")]
    public int IdTreinamentoExterno { get; set; }

    /// <summary>
    /// Tipo conteúdo de origem
    /// </summary>
    [JsonProperty("tipo_treinamento_externo")]
    public string TipoTreinamentoExterno { get; set; }

    /// <summary>
    /// Data do envio
    /// </summary>
    [JsonProperty("enviado_em")]
    public DateTime? EnviadoEm { get; set; }
  }
}
