/*
 * Maps the read-only VW_RotinasParametrosDeExecucaoOperacao view. Each row describes an operation
 * on a piece of content with its type, state, creation and last update times, and execution
 * message.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;

namespace LgModel
{
    [Table("VW_RotinasParametrosDeExecucaoOperacao")]
    public class VW_RotinasParametrosDeExecucaoOperacao : LgEntity
    {
        /// <summary>
        /// Has no Key attribute, so Entity Framework's convention of treating a property named Id
        /// as the key applies.
        /// </summary>
        public int Id { get; set; }
        public string TipoOperacao { get; set; }
        public string TipoConteudo { get; set; }
        public int ConteudoId { get; set; }
        public string Estado { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime? DataUltimaAtualizacao { get; set; }
        public string MensagemDeExecucao { get; set; }
    }
}
