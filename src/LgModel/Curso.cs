namespace LgModel
{
  using System;
  using System.ComponentModel.DataAnnotations.Schema;

  using Selsalio.Arquitetura.Model;

  using LgEnumeradores;

  using Newtonsoft.Json;

  /// <summary>
  /// Classe de modelo para a tabela CURSO no banco de dados. 
  /// </summary>
  public class Curso : LgIdEntity
  {
    /// <summary>
    /// Propriedade que representa a carga horária na tela de cadastro de cursos.
    /// </summary>
    [JsonProperty("carga_horaria")]
    public string CargaHoraria { get; set; }
    
    /// <summary>
    /// Propriedade que representa o período de validade do certificado de um curso
    /// </summary>
    [JsonProperty("validade_do_certificado")]
    public int? ValidadeDoCertificado { get; set; }

    /// <summary>
    /// Propriedade que representa o grupo ao qual o curso pertence na tela de cadastro de cursos.
    /// </summary>
    [JsonProperty("grupo")]
    public string Grupo { get; set; }

    /// <summary>
    /// Propriedade que representa a situção ao qual o curso pertence na tela de cadastro de cursos.
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Propriedade que representa a visibilidade ao qual o curso pertence na tela de cadastro de cursos.
    /// </summary>
    [JsonProperty("visibilidade")]
    public string Visibilidade { get; set; }

    /// <summary>
    /// Propriedade que representa a data de publicação do curso
    /// </summary>
    [JsonProperty("data_de_publicacao")]
    public DateTime DataDePublicacao { get; set; }

    /// <summary>
    /// Propriedade que apaga o registro independente das dependências.
    /// </summary>
    [JsonProperty("marcado_para_exclusao")]
    public bool MarcadoParaExclusao { get; set; }

    /// <summary>
    /// Propriedade que compartilha o curso no facebook
    /// </summary>
    [JsonProperty("compartilhar_no_facebook")]
    public bool CompartilharFacebook { get; set; }

    /// <summary>
    /// Propriedade que representa a identificação da instituicao responsável para ministrar um curso.
    /// </summary>
    [JsonProperty("instituicao_id")]
    public int? IdInstituicao { get; set; }

    /// <summary>
    /// Propriedade que representa a identificação externa da instituicao responsável para ministrar um curso.
    /// </summary>
    [JsonProperty("identificador")]
    public Guid Identificador { get; set; }

    /// <summary>
    /// Propriedade que representa o tipo de curso
    /// </summary>
    [JsonProperty("tipo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Propriedade que identifica se um curso deverá emitir certificado ou não
    /// </summary>
    [JsonProperty("deve_emitir_certificado")]
    public bool DeveEmitirCertificado { get; set; }

    /// <summary>
    /// Obtém ou define o identificador de um certificado personalizado caso exista
    /// </summary>
    [JsonProperty("certificado_personalizado_id")]
    public int? IdCertificadoPersonalizado { get; set; }

    /// <summary>
    /// Obtém ou define a indicação se o curso possui permissão para renovar o certificado
    /// ao final de sua validade
    /// </summary>
    [JsonProperty("renovar_certificado")]
    public bool RenovarCertificado { get; set; }

    /// <summary>
    /// Obtém ou define a quantidade de meses de antecedência para liberar a renovação de um
    /// curso após desativado caso haja permissão para isto
    /// </summary>
    [JsonProperty("meses_para_liberar_renovacao_antes_de_expirar")]
    public int? MesesLiberarRenovacaoAntesDeExpirar { get; set; }
    /// <summary>
    /// Gets or sets Data de Cadastro
    /// </summary>
    [JsonProperty("data_do_cadastro")]
    public DateTime DataCadastro { get; set; }
    /// <summary>
    /// Propriedade para referência do curso da base que deu origem ao curso
    /// </summary>
    [JsonProperty("curso_base")]
    public int? IdCursoBase { get; set; }

    /// <summary>
    /// Propriedade para Fornecedor
    /// </summary>
    [JsonProperty("fornecedor")]
    public int? IdFornecedor { get; set; }
      
  }
}
