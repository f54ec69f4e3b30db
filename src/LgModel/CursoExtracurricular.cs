/*
 * An extracurricular course with a client-side identifier and a name, stored in table
 * CursoExtracurricular.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using LgEnumeradores;

namespace LgModel
{
    [Table("CursoExtracurricular")]
    public class CursoExtracurricular : LgIdEntity
    {
        [JsonProperty("identificador_cliente")]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Nullable, so a stored null is a third state besides true and false.
        /// </summary>
        [JsonProperty("nao_permitir_usuario_alterar")]
        public bool? NaoPermitirUsuarioAlterar { get; set; }
    }
}
