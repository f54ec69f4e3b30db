/*
 * Maps country name translations to T_PaisTraducao, keyed by IdPais followed by IdIdioma. With no
 * JsonProperty attributes, Json.NET uses the property names as JSON keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;

namespace LgModel
{
    [Table("T_PaisTraducao")]
    public class PaisTraducao : LgEntity
    {
        [Key, Column(Order = 0)]
        public int IdPais { get; set; }
        [Key, Column(Order = 1)]
        public int IdIdioma { get; set; }
        public string Nome { get; set; }
    }
    
}
