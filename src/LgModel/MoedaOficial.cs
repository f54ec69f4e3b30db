/*
 * Maps the MoedasOficiais table, where each official currency has an abbreviation, Sigla.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("MoedasOficiais")]
    public class MoedaOficial : LgIdEntity
    {
        [JsonProperty("Sigla")]
        public string Sigla { get; set; }
    }
}
