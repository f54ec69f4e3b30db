/*
 * Records a communication type for a user and a trilha in table RegistroComunicadoTrilha;
 * EnviadoEm is nullable while DataCadastro is not, so a row can exist before any send time is set.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("RegistroComunicadoTrilha")]
    public class Comunicados : LgIdEntity
    {
        [JsonProperty("usuario_id")]
        public int IdUsuario { get; set; }

        [JsonProperty("trilha_id")]
        public int IdTrilha { get; set; }

        [JsonProperty("tipo_comunicado")]
        public string TipoComunicado { get; set; }

        [JsonProperty("data_cadastro")]
        public DateTime DataCadastro { get; set; }

        [JsonProperty("enviado_em")]
        public DateTime? EnviadoEm { get; set; }
    }
}
