/*
 * Maps the TrilhaEmpresaDepartamento join table, linking a TrilhaEmpresa id to a Departamento id.
 * The pair forms the composite key, so each link is stored only once.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("TrilhaEmpresaDepartamento")]
    public class TrilhaEmpresaDepartamento : LgEntity
    {
        [Key, Column(Order = 0)]
        [Newtonsoft.Json.JsonPropertyAttribute("id_trilhaEmpresa")]
        public int IdTrilhaEmpresa { get; set; }

        [Key, Column(Order = 1)]
        [Newtonsoft.Json.JsonPropertyAttribute("id_departamento")]
        public int IdDepartamento { get; set; }
    }
}
