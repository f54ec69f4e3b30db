/*
 * Visibility settings stored in table ConfiguracoesProduto and excluded from code coverage;
 * Required on these non-nullable value types marks the columns mandatory, and with no JsonProperty
 * attributes, JSON uses the property names as written.
 */
using Selsalio.Arquitetura.Model;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace LgModel
{
    [ExcludeFromCodeCoverage]
    [Table("ConfiguracoesProduto")]
    public class ConfiguracaoProduto : LgIdEntity
    {
        [Required]
        public bool PermitirManterVisibilidadeEmConteudosEmAndamento { get; set; }
        [Required]
        public int PrazoVisibilidadeEmDias { get; set; }
    }
}
