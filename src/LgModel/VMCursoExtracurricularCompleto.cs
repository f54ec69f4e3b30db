/*
 * A full JSON view of an extracurricular course instance. It carries the course id, name, origin,
 * segmentation, cost, workload, status, dates, level and types, plus lists of instructors,
 * suppliers, students and categories.
 */
using LgVModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LgModel
{
    public class VMCursoExtracurricularCompleto
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("curso_extracurricular_id")]
        public int IdCursoExtracurricular { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("segmentacao")]
        public string Segmentacao { get; set; }

        [JsonProperty("custo")]
        public VMCustoTreinamento Custo { get; set; }

        [JsonProperty("carga_horaria")]
        public string CargaHoraria { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("data_conclusao")]
        public DateTime? DataConclusao { get; set; }

        [JsonProperty("nivel")]
        public string Nivel { get; set; }

        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        /// <summary>
        /// Newtonsoft honours JsonIgnore here, so this id is neither written nor read despite the
        /// curriculo_id name.
        /// </summary>
        [JsonProperty("curriculo_id")]
        [JsonIgnore]
        public int? IdCurriculo { get; set; }

        [JsonProperty("tipo_Curso")]
        public string TipoDoCurso { get; set; }

        [JsonProperty("data_inicio")]
        public DateTime? DataInicio { get; set; }

        [JsonProperty("data_reteste")]
        public DateTime? DataReteste { get; set; }

        [JsonProperty("instrutor")]
        public IEnumerable<NomeId> Instrutores { get; set; }

        /// <summary>
        /// The constructor leaves this list null, unlike the other three, so code that reads
        /// Fornecedores must set it or check for null.
        /// </summary>
        [JsonProperty("fornecedor")]
        public IEnumerable<NomeId> Fornecedores { get; set; }

        [JsonProperty("aluno")]
        public IEnumerable<VMAluno> Alunos { get; set; }

        [JsonProperty("categoria")]
        public IEnumerable<NomeId> Categorias { get; set; }

        /// <summary>
        /// A plain bool here, while the entity stores a nullable bool.
        /// </summary>
        [JsonProperty("nao_permitir_usuario_alterar")]
        public bool NaoPermitirUsuarioAlterar { get; set; }

        /// <summary>
        /// Starts instructors, students and categories as empty lists, so they serialize as []
        /// instead of null and can be enumerated without checks.
        /// </summary>
        public VMCursoExtracurricularCompleto()
        {
            Instrutores = new List<NomeId>();
            Alunos = new List<VMAluno>();
            Categorias = new List<NomeId>();
        }
    }
}
