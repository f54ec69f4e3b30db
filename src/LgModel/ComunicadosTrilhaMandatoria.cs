/*
 * Records a communication type keyed only by the logged-in user id, with no trilha id, in table
 * RegistroComunicadoTrilhaMandatoria; as with the trilha record, EnviadoEm stays nullable.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("RegistroComunicadoTrilhaMandatoria")]
    public class ComunicadosTrilhaMandatoria : LgIdEntity
    {
        [JsonProperty("usuario_logado_id")]
        public int IdUsuarioLogado { get; set; }

        [JsonProperty("tipo_comunicado")]
        public string TipoComunicado { get; set; }

        [JsonProperty("data_cadastro")]
        public DateTime DataCadastro { get; set; }

        [JsonProperty("enviado_em")]
        public DateTime? EnviadoEm { get; set; }
    }
}
