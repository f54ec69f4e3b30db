/*
 * Entity for a language row, matched by the culture code in Sigla.
 */
using System.ComponentModel.DataAnnotations;
using Selsalio.Arquitetura.Model;

namespace LgEntidades
{
    public class Idioma : LgIdEntity
    {
        [MaxLength(5)]
        public string Sigla { get; set; }
    }
}
