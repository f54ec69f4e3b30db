using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
  /// <summary>
  /// Classe para curso extracurricular
  /// </summary>
  public class PortifolioCursoExtracurricular : LgIdEntity
  {
    /// <summary>
    /// Propriedade para Status do curso
    /// </summary>
    [JsonProperty("status")]

    public string Status { get; set; }

    /// <summary>
    /// Propriedade da data de conclusão do curso
    /// </summary>
    [JsonProperty("data_conclusao")]
    public DateTime? DataConclusao { get; set; }

    /// <summary>
    /// Propriedade de carga horario
    /// </summary>
    [JsonProperty("carga_horaria")]
    public decimal CargaHoraria { get; set; }

    /// <summary>
    /// Propriedade para certificado
    /// </summary>
    [JsonProperty("certificado")]
    public string Certificado { get; set; }

    /// <summary>
    /// Propriedade de segmentacao
    /// </summary>
    [JsonProperty("segmentacao")]
    public string Segmentacao { get; set; }

    /// <summary>
    /// Propriedade de Nota
    /// </summary>
    [JsonProperty("nota")]
    public decimal? Nota { get; set; }

    /// <summary>
    /// Propriedade de origem
    /// </summary>
    [JsonProperty("origem")]
    public string Origem { get; set; }

    /// <summary>
    /// Propriedade de nivel
    /// </summary>
    [JsonProperty("nivel")]
    public string Nivel { get; set; }

    /// <summary>
    /// Propriedade de tipo
    /// </summary>
    [JsonProperty("tipo")]
    public string Tipo { get; set; }

    /// <summary>
    /// Propriedade de data de inicio de curso
    /// </summary>
    [JsonProperty("data_inicio")]
    public DateTime? DataInicio { get; set; }
    /// <summary>
    /// Propriedade de data do reteste
    /// </summary>
    [JsonProperty("data_reteste")]
    public DateTime? DataReteste { get; set; }

    /// <summary>
    /// propriedade de status removido
    /// </summary>
    [JsonProperty("removido")]
    public bool Removido { get; set; }

    /// <summary>
    /// Propriedade de data de cadastro do curso
    /// </summary>
    [JsonProperty("data_cadastro")]
    public DateTime? DataCadastro { get; set; }

    /// <summary>
    /// Propriedade de usuário de cadatro
    /// </summary>
    [JsonProperty("cadastrante_id")]
    [Column("IdUsuarioLogado")]
    public int IdCadastrante { get; set; }

    /// <summary>
    /// Propriedade da instituição extracurricular
    /// </summary>
    [JsonProperty("instituicao_extracurricular_id")]
    [ForeignKey("InstituicaoExtracurricular")]
    public int IdInstituicaoExtracurricular { get; set; }

    /// <summary>
    /// Propriedade referência da instituição extracurricular
    /// </summary>
    [JsonIgnore]
    public virtual InstituicaoExtracurricular InstituicaoExtracurricular { get; set; }

    /// <summary>
    /// Propriedade do curso extracurricular
    /// </summary>
    [JsonProperty("curso_extracurricular_id")]
    [ForeignKey("CursoExtracurricular")]
    public int IdCursoExtracurricular { get; set; }

    /// <summary>
    /// Propriedade de referência de curso extracurricular
    /// </summary>
    [JsonIgnore]
    public virtual CursoExtracurricular CursoExtracurricular { get; set; }

    /// <summary>
    ///  Propriedade do currículo da instituição extracurricular
    /// </summary>
    [JsonProperty("curriculo_id")]
    [ForeignKey("Curriculo")]
    public int? IdCurriculo { get; set; }

    /// <summary>
    /// Propriedade de referência de currículo da instituição extracurricular
    /// </summary>
    [JsonIgnore]
    public virtual Curriculo Curriculo { get; set; }


    /// <summary>
    /// Propriedade de curso_extracurricular_epecifico do objeto
    /// </summary>
    [JsonProperty("curso_extracurricular_especifico_id")]
    [ForeignKey("CursoExtracurricularEspecifico")]
    public int IdCursoExtracurricularEspecifico { get; set; }

    /// <summary>
    /// Propriedade de referêtecia do objeto curso_extracurricular_especifico
    /// </summary>
    [JsonIgnore]
    public virtual CursoExtracurricularEspecifico CursoExtracurricularEspecifico{ get; set; }
    
  }
}
