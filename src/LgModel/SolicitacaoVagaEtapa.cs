/*
 * One step of a job-opening request, stored in table SolicitacaoVagaEtapa, with a string type and
 * nullable ids for cargo, user, department, position and the parent request, so a step can name
 * any mix of them.
 */
using Selsalio.Arquitetura.Model;
using LgVModel;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("SolicitacaoVagaEtapa")]
    public class SolicitacaoVagaEtapa : LgIdEntity
    {
        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        [JsonProperty("id_cargo")]
        public int? IdCargo { get; set; }

        [JsonProperty("id_usuario")]
        public int? IdUsuario { get; set; }

        [JsonProperty("id_departamento")]
        public int? IdDepartamento { get; set; }

        [JsonProperty("id_posicao")]
        public int? IdPosicao { get; set; }

        [JsonProperty("id_solicitacaoVaga")]
        public int? IdSolicitacaoVaga { get; set; }

    }
}
