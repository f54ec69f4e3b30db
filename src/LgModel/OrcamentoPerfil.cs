/*
 * Holds a budget amount in the OrcamentoPerfil table. It can be tied to a training plan, a
 * company, a company unit or a department, and each of these ids is nullable.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("OrcamentoPerfil")]
    public class OrcamentoPerfil : LgIdEntity
    {
        [JsonProperty("plano_treinamento")]
        public int? IdPlanoTreinamento { get; set; }

        [JsonProperty("empresa")]
        public int? IdEmpresa { get; set; }

        [JsonProperty("empresa_unidade")]
        public int? IdEmpresaUnidade { get; set; }

        [JsonProperty("departamento")]
        public int? IdDepartamento { get; set; }

        [JsonProperty("valor_orcamento")]
        public decimal? ValorOrcamento { get; set; }

        /// <summary>
        /// Non-nullable bool, so a row without this value is read and serialized as false, not
        /// null.
        /// </summary>
        [JsonProperty("orcamento_reserva")]
        public bool OrcamentoReserva { get; set; }
    }
}
