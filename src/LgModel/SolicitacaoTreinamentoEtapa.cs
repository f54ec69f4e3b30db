/*
 * Maps one step of a training request. Its type comes with optional ids for a cargo, department,
 * posicao or user, and every id can be null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("SolicitacaoTreinamentoEtapa")]
    public class SolicitacaoTreinamentoEtapa : LgIdEntity
    {

        /// <summary>
        /// String type of the step; which of the nullable ids below are set can differ from step to
        /// step.
        /// </summary>
        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        [JsonProperty("cargo")]
        public int? IdCargo { get; set; }

        [JsonProperty("departamento")]
        public int? IdDepartamento { get; set; }

        [JsonProperty("posicao")]
        public int? IdPosicao { get; set; }

        [JsonProperty("usuario")]
        public int? IdUsuario { get; set; }

        [JsonProperty("solicitacao_treinamento")]
        public int? IdSolicitacaoTreinamento { get; set; }
    }
}
