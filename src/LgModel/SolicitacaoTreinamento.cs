/*
 * A training request stored in table SolicitacaoTreinamento. It holds the need, the expected
 * benefit, the course name, place, city, dates, link and costs, plus a status and a count of
 * approval levels as plain ints. The dates are non-nullable, so every row carries a request, start
 * and end date.
 */
using Selsalio.Arquitetura.Model;
using LgVModel;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("SolicitacaoTreinamento")]
    public class SolicitacaoTreinamento : LgIdEntity
    {
        [JsonProperty("necessidade_especifica")]
        public string NecessidadeEspecifica { get; set; }
        [JsonProperty("como_ajuda")]
        public string ComoAjuda { get; set; }
        [JsonProperty("nome_treinamento")]
        public string NomeTreinamento { get; set; }
        [JsonProperty("data_solicitacao")]
        public DateTime DataSolicitacao { get; set; }
        /// <summary>
        /// Both money values are nullable decimals, so an unknown amount stays null rather than
        /// zero.
        /// </summary>
        [JsonProperty("valor_patrocinado")]
        public decimal? ValorPatrocinado { get; set; }
        [JsonProperty("valor_total")]
        public decimal? ValorTotal { get; set; }
        [JsonProperty("status_corrente")]
        public int StatusCorrente { get; set; }
        [JsonProperty("niveis_aprovacao")]
        public int NiveisDeAprovacao { get; set; }
        [JsonProperty("local_treinamento")]
        public string LocalDoTreinamento { get; set; }
        [JsonProperty("cidade")]
        public string Cidade { get; set; }
        [JsonProperty("data_inicio")]
        public DateTime DataInicio { get; set; }
        [JsonProperty("data_fim")]
        public DateTime DataFim { get; set; }
        [JsonProperty("link_treinamento")]
        public string LinkDoTreinamento { get; set; }
        [JsonProperty("outras_informacoes")]
        public string OutrasInformacoes { get; set; }
        /// <summary>
        /// All final-notice addresses sit in one string, not in a collection.
        /// </summary>
        [JsonProperty("emails_cominicado_final")]
        public string EmailsParaComunicadoFinal { get; set; }
        /// <summary>
        /// The JSON keys for these three ids drop the _id suffix, so instituicao_extracurricular,
        /// solicitante_treinamento and empresa each carry an int id or null.
        /// </summary>
        [JsonProperty("instituicao_extracurricular")]
        public int? IdInstituicaoExtracurricular { get; set; }
        [JsonProperty("solicitante_treinamento")]
        public int? IdSolicitanteTreinamento { get; set; }
        [JsonProperty("empresa")]
        public int? IdEmpresa { get; set; }

    }
}
