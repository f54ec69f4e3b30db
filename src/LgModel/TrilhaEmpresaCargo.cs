/*
 * Links a company trilha to a cargo through a composite key ordered IdTrilhaEmpresa then IdCargo,
 * so each pair can appear at most once.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    [Table("TrilhaEmpresaCargo")]
    public class TrilhaEmpresaCargo : LgEntity
    {
        [Key, Column(Order = 0)]
        public int IdTrilhaEmpresa { get; set; }

        [Key, Column(Order = 1)]
        public int IdCargo { get; set; }
    }
}
