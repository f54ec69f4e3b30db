namespace LgModel
{
  using System;
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using LgEnumeradores;

  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;

  /// <summary>
  /// Armazena informações sobre operações agendadas
  /// </summary>
  [Table("RotinasParametrosDeExecucaoOperacao")]
  public class ParametrosDeExecucaoOperacao : LgIdEntity
  {
    /// <summary>
    /// Construtor - inicializa as variáveis.
    /// </summary>
    public ParametrosDeExecucaoOperacao()
    {
      // Text fields start as empty strings rather than null. Estado is left out, so it stays null
      // until someone sets it.
      this.Observacao = string.Empty;
      this.Url = string.Empty;
      // Both counters start at 0 instead of null, even though their types allow null.
      this.NumeroDeTentativas = 0;
      this.LimiteDeTentativas = 0;
      this.MensagemDeExecucao = string.Empty;
      // DateTime.Now gives local server time. The two calls run one after the other, so the
      // creation and update stamps can differ by a few ticks.
      this.DataUltimaAtualizacao = DateTime.Now;
      this.DataCriacao = DateTime.Now;
      this.IdUsuarioLogado = 0; //Estará zerado para operações automáticas...,
    }

    /// <summary>
    /// Tipo de operação
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public EnumTipoDeOperacao TipoDeOperacao { get; set; }

    /// <summary>
    /// Tipo de conteúdo
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }
    
    /// <summary>
    /// Conteúdo que está sendo processado
    /// </summary>
    public int IdDoConteudo { get; set; }

    /// <summary>
    /// Texto descritivo da operação
    /// </summary>
    public string Observacao { get; set; }

    /// <summary>
    /// URL
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Número de tentativas de execução
    /// </summary>
    public int? NumeroDeTentativas { get; set; }

    /// <summary>
    /// Limite de tentativas de execução
    /// </summary>
    public int? LimiteDeTentativas { get; set; }

    /// <summary>
    /// Estado da operação
    /// </summary>
    public string Estado { get; set; }

    /// <summary>
    /// Mensagem da operação
    /// </summary>
    public string MensagemDeExecucao { get; set; }

    /// <summary>
    /// Data de atualização do job
    /// </summary>
    public DateTime DataUltimaAtualizacao { get; set; }

    /// <summary>
    /// Data de criação do job
    /// </summary>
    public DateTime DataCriacao { get; set; }

    /// <summary>
    /// Usuario logado no momento do criação do job
    /// </summary>
    public int? IdUsuarioLogado { get; set; }
  }
}
