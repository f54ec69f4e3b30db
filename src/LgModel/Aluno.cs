using System;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using LgVModel;

namespace LgModel
{
    /// <summary>
    /// Student row for course listings: raw nullable dates plus read-only string forms of each date
    /// for display.
    /// </summary>
    public class VMAluno
    {
        [JsonProperty("Id")]
        public int IdUsuario { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("tipo_documento")]
        public string TipoDocumento { get; set; }

        [JsonProperty("documento")]
        public string Documento { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Data de Conclusão
        /// </summary>
        [JsonProperty("data_conclusao")]
        public DateTime? DataConclusao { get; set; }

        /// <summary>
        /// Data de Inicio
        /// </summary>
        [JsonProperty("data_inicio")]
        public DateTime? DataInicio { get; set; }

        /// <summary>
        /// Data de Reteste
        /// </summary>
        [JsonProperty("data_reteste")]
        public DateTime? DataReteste { get; set; }

        /// <summary>
        /// Formata a DataConclusao
        /// <para>Quando DataConclusão é igual a NULL, retorna string vazia.</para>
        /// </summary>
        [JsonProperty("data_conclusao_string")]
        public string DataConclusaoFormatada { get { return DataConclusao.HasValue ? DataConclusao.Value.ToShortDateString() : string.Empty; } }

        /// <summary>
        /// Formata a DataInicio
        /// <para>Quando DataInicio é igual a NULL, retorna string vazia.</para>
        /// </summary>
        [JsonProperty("data_inicio__string")]
        public string DataInicioFormatada { get { return DataInicio.HasValue ? DataInicio.Value.ToShortDateString() : string.Empty; } }

        /// <summary>
        /// Formata a DataReteste
        /// <para>Quando DataReteste é igual a NULL, retorna string vazia.</para>
        /// </summary>
        [JsonProperty("data_reteste__string")]
        public string DataRetesteFormatada { get { return DataReteste.HasValue ? DataReteste.Value.ToShortDateString() : string.Empty; } }

        [JsonProperty("carga_horaria")]
        public string CargaHoraria { get; set; }

        [JsonProperty("curso_extracurricular_especifico_id")]
        public int IdCursoExtracurricularEspecifico { get; set; }

        [JsonProperty("segmentacao")]
        public string Segmentacao { get; set; }

        [JsonProperty("origem")]
        public string Origem { get; set; }

        /// <summary>
        /// Nullable so that "no grade" stays distinct from a grade of 0.
        /// </summary>
        [JsonProperty("nota")]
        public decimal? Nota { get; set; }

        [JsonProperty("posicao")]
        public VPosicao Posicao { get; set; }
    }

    /// <summary>
    /// Keyed by the role id, so each role row maps to at most one Aluno and one user.
    /// </summary>
    public class Aluno : LgEntity
    {
        /// <summary>
        /// IdPapel is both the primary key and the foreign key to Papel, making Aluno a one-to-one
        /// extension of PapelUsuario.
        /// </summary>
        [JsonProperty("papel_id")]
        [Key]
        [ForeignKey("Papel")]
        public int IdPapel { get; set; }
        public PapelUsuario Papel { get; set; }

        [JsonProperty("usuario_id")]
        [ForeignKey("Usuario")]
        public int IdUsuario { get; set; }
        public Usuario Usuario { get; set; }
    }
}
