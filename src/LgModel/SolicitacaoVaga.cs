/*
 * A job-opening request stored in table SolicitacaoVaga. It carries pay, role, job description,
 * required experience, supervision level, status, request date and final-notice emails, plus the
 * ids of its unit, position, requesting user and department.
 */
using Selsalio.Arquitetura.Model;
using LgVModel;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("SolicitacaoVaga")]
    public class SolicitacaoVaga : LgIdEntity
    {
        /// <summary>
        /// Salary and bonus are doubles, not decimals, so the amounts are binary floating point.
        /// </summary>
        [JsonProperty("salario")]
        public double Salario { get; set; }

        [JsonProperty("bonus")]
        public double Bonus { get; set; }

        [JsonProperty("cargo")]
        public string Cargo { get; set; }

        [JsonProperty("descricao_trabalho")]
        public string DescricaoTrabalho { get; set; }

        [JsonProperty("experiencia_necessaria")]
        public string ExperienciaNecessaria { get; set; }

        /// <summary>
        /// Stored as an int, not a bool.
        /// </summary>
        [JsonProperty("vaga_confidencial")]
        public int VagaConfidencial { get; set; }

        [JsonProperty("grau_supervisao")]
        public string GrauSupervisao { get; set; }

        [JsonProperty("status_corrente")]
        public int StatusCorrente { get; set; }

        [JsonProperty("data_solicitacao")]
        public DateTime DataSolicitacao { get; set; }

        [JsonProperty("emails_para_comunicado_final")]
        public string EmailsParaComunicadoFinal { get; set; }

        /// <summary>
        /// The only nullable id here; every other id is a required int, and these JSON keys use an
        /// id_ prefix instead of the _id suffix used elsewhere.
        /// </summary>
        [JsonProperty("id_formacao_academica_nivel")]
        public int? IdFormacaoAcademicaNivel { get; set; }

        [JsonProperty("id_solicitacao_vaga_condContrat")]
        public int IdSolicitacaoVagaCondContrat { get; set; }

        [JsonProperty("id_empresa_unidade")]
        public int IdEmpresaUnidade { get; set; }

        [JsonProperty("id_posicao")]
        public int IdPosicao { get; set; }

        [JsonProperty("id_usuario")]
        public int IdUsuario { get; set; }

        [JsonProperty("id_departamento")]
        public int IdDepartamento { get; set; }

    }
}
