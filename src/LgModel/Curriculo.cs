/*
 * Ties a user to the portfolio sections that make up a curriculum: personal data, internal data,
 * contact, interests, and internal and external job history. Each section has an int foreign key
 * paired through ForeignKey with a virtual navigation property. Every navigation is JsonIgnore, so
 * JSON carries only the ids. All keys are non-nullable ints, so every curriculum row must
 * reference one row of each section.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class Curriculo : LgIdEntity
    {
        [JsonProperty("atualizado_em")]
        public DateTime AtualizadoEm { get; set; }

        [JsonProperty("palavras_chave")]
        public string PalavrasChave { get; set; }

        [JsonProperty("usuario_id")]
        [ForeignKey("Usuario")]
        public int IdUsuario { get; set; }

        [JsonIgnore]
        public virtual Usuario Usuario { get; set; }

        /// <summary>
        /// The JSON key is spelled dados_pessais_id, so clients must send and read that exact name.
        /// </summary>
        [JsonProperty("dados_pessais_id")]
        [ForeignKey("PortifolioDadosPessoais")]
        public int IdDadosPessoais { get; set; }

        [JsonIgnore]
        public virtual PortifolioDadosPessoais PortifolioDadosPessoais { get; set; }

        [JsonProperty("dados_internos_id")]
        [ForeignKey("PortifolioDadosInternos")]
        public int IdDadosInternos { get; set; }

        [JsonIgnore]
        public virtual PortifolioDadosInternos PortifolioDadosInternos { get; set; }

        [JsonProperty("contato_id")]
        [ForeignKey("PortifolioContato")]
        public int IdContato { get; set; }

        [JsonIgnore]
        public virtual PortifolioContato PortifolioContato { get; set; }

        [JsonProperty("interesse_id")]
        [ForeignKey("PortifolioInteresses")]
        public int IdInteresse { get; set; }

        [JsonIgnore]
        public virtual PortifolioInteresses PortifolioInteresses { get; set; }

        /// <summary>
        /// Column maps this property to the shorter database column IdHistProfInt; the external
        /// history key below does the same with IdHistProfExt.
        /// </summary>
        [Column("IdHistProfInt")]
        [JsonProperty("historico_profissional_interno_id")]
        [ForeignKey("PortifolioHistoricoProfissionalInterno")]
        public int IdHistoricoProfissionalInterno { get; set; }

        [JsonIgnore]
        public virtual PortifolioHistoricoProfissionalInterno PortifolioHistoricoProfissionalInterno { get; set; }

        [Column("IdHistProfExt")]
        [JsonProperty("historico_profissional_externo_id")]
        [ForeignKey("PortifolioHistoricoProfissionalExterno")]
        public int IdHistoricoProfissionalExterno { get; set; }

        [JsonIgnore]
        public virtual PortifolioHistoricoProfissionalExterno PortifolioHistoricoProfissionalExterno { get; set; }
    }
}
