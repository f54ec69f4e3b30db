/*
 * Records a user's enrollment in a trilha, with its status, progress, enrollment date and
 * completion date. It links to Usuario and Trilha through foreign keys on navigation properties
 * that are kept out of JSON, and Json.NET names every scalar property explicitly.
 */
namespace LgModel
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using Selsalio.Arquitetura.Model;

    using Newtonsoft.Json;

    public class UsuariosTrilha : LgIdEntity
    {
        /// <summary>
        /// A new enrollment starts active, enrolled now in local time through DateTime.Now, with
        /// status "AIniciar", progress 0, not linked automatically and not historical.
        /// DataConclusao stays null. Json.NET runs this constructor first and then overwrites any
        /// key present in the payload.
        /// </summary>
        public UsuariosTrilha() {
            this.Ativo = true;
            this.InscritoEm = DateTime.Now;
            this.Status = "AIniciar";
            this.Progresso = 0;
            this.VinculadoAutomaticamente = false;
            this.EhHistorico = false;
        }

        [Newtonsoft.Json.JsonPropertyAttribute("ativo")]
        public bool Ativo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("inscrito_em")]
        public DateTime InscritoEm { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("data_conclusao")]
        public DateTime? DataConclusao { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("usuario_id")]
        [ForeignKey("Usuario")]
        public int IdUsuario { get; set; }

        [JsonIgnore]
        public Usuario Usuario { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("trilha_id")]
        [ForeignKey("Trilha")]
        public int IdTrilha { get; set; }

        [JsonIgnore]
        public Trilha Trilha { get; set; }

        /// <summary>
        /// Status is free text, and the only value set in this class is the constructor default
        /// "AIniciar".
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("progresso")]
        public decimal Progresso { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("vinculado_automaticamente")]
        public bool VinculadoAutomaticamente { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("eh_historico")]
        public bool EhHistorico { get; set; }
    }
}
