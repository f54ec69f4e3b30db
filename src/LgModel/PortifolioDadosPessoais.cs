namespace LgModel
{
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe que representa um portifólio com os dados externos do usuário.
  /// </summary>
  public class PortifolioDadosPessoais : LgIdEntity
  {
    /// <summary>
    /// Obtém ou define o propriedade que representa o Apelido do usuário.
    /// </summary>
    [JsonProperty("apelido")]
    public string Apelido { get; set; }

    /// <summary>
    /// Obtém ou define o campo que representa o resumo das principais qualificações do usuário.
    /// </summary>
    [JsonProperty("resumo_qualificacoes")]
    public string ResumoQualificacoes { get; set; }

    /// <summary>
    /// Propriedade para informar se o usuário tem algum parente trabalhando na mesma empresa.
    /// O valor será persistido na coluna 'ExisteParentesNaEmpresa' do Portifólio Dado Pessoal 
    /// (PORTFOLIO_DADO_PESSOAL).
    /// </summary>
    [JsonProperty("existe_parentes_na_empresa")]
    public bool ExisteParentesNaEmpresa { get; set; }

    /// <summary>
    /// Obtém ou define se o usuário tem possibilidade de mudança de cidade ou não.
    /// </summary>
    [JsonProperty("possibilidade_mudanca_cidade")]
    public bool PossibilidadeMudancaCidade { get; set; }

    /// <summary>
    /// Obtém ou define se o passaporte brasileiro do usuário é válido ou não.
    /// </summary>
    [JsonProperty("tem_passaporte_brasileiro_valido")]
    public bool TemPassaporteBrasileiroValido { get; set; }

    /// <summary>
    /// Obtém ou define se o passaporte estrangeiro do usuário é válido ou não.
    /// </summary>
    [JsonProperty("tem_passaporte_estrangeiro_valido")]
    public bool TemPassaporteEstrangeiroValido { get; set; }

    /// <summary>
    /// Obtém ou define o grau de parentesco.
    /// </summary>
    [JsonProperty("grau_parentesco")]
    public string GrauParentesco { get; set; }

    /// <summary>
    /// Obtém ou define se o usuário tem disponibilidade para viajar ou não.
    /// </summary>
    [JsonProperty("disponibilidade_para_viajar")]
    public bool DisponibilidadeParaViajar { get; set; }

    /// <summary>
    /// Obtém ou define a propriedade de autorizacao do SMS.
    /// </summary>
    [JsonProperty("autorizacao_sms")]
    public bool AutorizacaoSMS { get; set; }

    /// <summary>
    /// Obtém ou define a propriedade de autorizacao da Newsletter.
    /// </summary>
    [JsonProperty("autorizacao_newsletter")]
    public bool AutorizacaoNewsletter { get; set; }

    /// <summary>
    /// Obtém ou define a chave primária da tabela Usuário (FK).
    /// </summary>
    [JsonProperty("usuario_id")]
    [ForeignKey("Usuario")]
    public int IdUsuario { get; set; }

    /// <summary>
    /// Obtém ou define o usuário do qual as informações pertencem. Essa propriedade é utilizada para efetuar 
    /// consultas virtuais.
    /// </summary>
    [JsonIgnore]
    public virtual Usuario Usuario { get; set; }
  }
}
