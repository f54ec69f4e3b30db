namespace LgModel
{
  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Rpresenta uma trilha, derivada de 'LgIdEntity'.
  /// </summary>
  public class Trilha : LgIdEntity, br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.ITrilha
  {
    /// <summary>
    /// Status do tipo de treinamento (Presencial / a distância)
    /// </summary>
    [JsonProperty("tipo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Link do Simbolo
    /// </summary>
    [JsonProperty("simbolo")]
    public string Simbolo { get; set; }
    /// <summary>
    /// Numero de conquitados
    /// </summary>
    [JsonProperty("conquistados")]
    public int Conquistados { get; set; }
    /// <summary>
    /// Status da Trilha (Em andamento, Finalizado, em edição, etc)
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Status de visibilidade da trilha
    /// </summary>
    [JsonProperty("visibilidade")]
    public string Visibilidade { get; set; }
    /// <summary>
    /// Id da trilha da Escola
    /// </summary>
    [JsonProperty("trilha_escola_id")]
    public int IdTrilhaEscola { get; set; }
    /// <summary>
    /// gets or sets Validade do Certificado
    /// </summary>
    [JsonProperty("validade_do_certificado")]
    public int? ValidadeDoCertificado { get; set; }
    /// <summary>
    /// Quantidade de sub trilhas
    /// </summary>
    [JsonProperty("total_subtrilhas")]
    public int TotalSubTrilhas { get; set; }

    /// <summary>
    /// Propriedade que indica se é necessário enviar comunicado de inscrição do Pdi para o colaborador
    /// </summary>
    [JsonProperty("enviar_comunicado_inscricao")]
    public bool EnviarComunicadoInscricao { get; set; }

    /// <summary>
    /// Propriedade que indica se é necessário enviar comunicado de inativação do Pdi para o colaborador
    /// </summary>
    [JsonProperty("enviar_comunicado_inativacao")]
    public bool EnviarComunicadoInativacao { get; set; }

    /// <summary>
    /// Propriedade que indica se é necessário enviar comunicado de atualização do Pdi para o colaborador
    /// </summary>
    [JsonProperty("enviar_comunicado_atualizacao")]
    public bool EnviarComunicadoAtualizacao { get; set; }

    /// <summary>
    /// Propriedade que indica se é necessário enviar comunicado de visibilidade do Pdi para o colaborador
    /// </summary>
    [JsonProperty("enviar_comunicado_visibilidade")]
    public bool EnviarComunicadoVisibilidade { get; set; }
  }
}
