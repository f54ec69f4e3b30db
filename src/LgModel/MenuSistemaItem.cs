/*
 * Describes one entry of the system menu in the MenuSistemaItem table: its module, how it opens,
 * its type, status, name, URL and display order. IdMenuPai can point to another item, which lets
 * menus nest.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;

namespace LgModel
{
    [Table("MenuSistemaItem")]
    public class MenuSistemaItem : LgIdEntity
    {
        /// <summary>
        /// The property is named ModuloSistema in code but is stored in the column named Modulo.
        /// </summary>
        [Column("Modulo")]
        [Required]
        public string ModuloSistema { get; set; }

        [Required]
        public string ModoDeAbertura { get; set; }

        [Required]
        public string Tipo { get; set; }

        [Required]
        public string Status { get; set; }
        
        [MaxLength(100)]
        [Required]
        public string Nome { get; set; }

        [MaxLength(1000)]
        [Required]
        public string Url { get; set; }

        /// <summary>
        /// Ordem de exibição do menu. 
        /// </summary>
        [Required]
        public int Ordem { get; set; }

        /// <summary>
        /// Optional and capped at 510 characters; unlike the other text fields, it is not Required.
        /// </summary>
        [MaxLength(510)]
        public string IdentificadorMenu { get; set; }

        /// <summary>
        /// Nullable, so an item can be saved without a parent menu id.
        /// </summary>
        public int? IdMenuPai { get; set; }
        public int? IdAreaSistema { get;  set; }
    }
}
