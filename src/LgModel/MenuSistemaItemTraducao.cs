/*
 * Holds the label that one MenuSistemaItem shows in one language, with at most 100 characters.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace LgModel
{
    public class MenuSistemaItemTraducao : LgIdEntity
    {
        [Required]
        [MaxLength(100)]
        public string Label { get; set; }

        [Required]
        public int IdIdioma { get; set; }

        /// <summary>
        /// Foreign key for the virtual MenuSistemaItem navigation below, so the item can be loaded
        /// through it.
        /// </summary>
        [ForeignKey("MenuSistemaItem")]
        public int IdMenuSistemaItem { get; set; }
        public virtual MenuSistemaItem MenuSistemaItem { get; set; }
    }
}
