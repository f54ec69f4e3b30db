/*
 * Maps a row of the Configuracao table: a required key/value setting grouped by Modulo, with a
 * description. Chave carries LgUniqueKey, and each text column has a MaxLength limit of 100 for
 * Modulo, 200 for Chave, and 1000 for Valor and Descricao.
 */
using Newtonsoft.Json;
using Lg.Arquitetura.Attributes;
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace LgModel
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [Table("Configuracao")]
    public class ConfiguracaoBanco : LgIdEntity
    {
        [Required]
        [MaxLength(100)]
        public string Modulo { get; set; }

        [Required]
        [MaxLength(200)]
        [LgUniqueKey]
        public string Chave { get; set; }

        [Required]
        [MaxLength(1000)]
        public string Valor { get; set; }

        [Required]
        [MaxLength(1000)]
        public string Descricao { get; set; }
    }
}
