/*
 * Holds view models for partial portfolio data of course participants. A container groups several
 * VMAlunoPortifolioDadosParciais under one Id and starts with an empty list, and each entry
 * carries one user's course dates, workload, status and grade.
 */
using System;
using System.Collections.Generic;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    public class VMAlunoPortifolioDadosParciaisParticipantes
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Alunos")]
        public IEnumerable<VMAlunoPortifolioDadosParciais> Alunos { get; set; }

        /// <summary>
        /// Setting Alunos to an empty list means a freshly built instance can be enumerated or
        /// serialized as an empty array, not null.
        /// </summary>
        public VMAlunoPortifolioDadosParciaisParticipantes()
        {
            this.Alunos = new List<VMAlunoPortifolioDadosParciais>();
        }
    }

    /// <summary>
    /// One user's partial portfolio entry for a specific extracurricular course; its JSON keys use
    /// camelCase.
    /// </summary>
    public class VMAlunoPortifolioDadosParciais
    {
        [JsonProperty("idPortifolio")]
        public int IdPortifolio { get; set; }

        [JsonProperty("idUsuario")]
        public int IdUsuario { get; set; }

        [JsonProperty("idCursoExtracurricularEspecifico")]
        public int IdCursoExtracurricularEspecifico { get; set; }

        [JsonProperty("cargaHoraria")]
        public string CargaHoraria { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The three dates and Nota are nullable, so an unfinished course can leave them null.
        /// </summary>
        [JsonProperty("dataInicio")]
        public DateTime? DataInicio { get; set; }

        [JsonProperty("dataConclusao")]
        public DateTime? DataConclusao { get; set; }

        [JsonProperty("dataReteste")]
        public DateTime? DataReteste { get; set; }

        [JsonProperty("nota")]
        public decimal? Nota { get; set; }
    }
}
