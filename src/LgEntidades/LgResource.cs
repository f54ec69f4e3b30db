/*
 * Maps a translated text row of the GlobalizationResources table. Nome is the resource key, Valor
 * the text and Sigla the culture code, each stored under a different column name.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgEntidades
{
    [Table("GlobalizationResources")]
    public class LgResource : LgIdEntity
    {
        [Column("ResourceName")]
        public string Nome { get; set; }

        [Column("ResourceValue")]
        public string Valor { get; set; }

        [Column("CultureName")]
        public string Sigla { get; set; }

        public LgResource()
        {

        }

        public LgResource(string nome, string valor, string sigla)
        {
            this.Nome = nome;
            this.Valor = valor;
            this.Sigla = sigla;
        }
    }
}
