/*
 * Entity for one stored email message, whose Conteudo is inserted into the configured template
 * when the template archive is built.
 */
using System.ComponentModel.DataAnnotations;
using Selsalio.Arquitetura.Model;

namespace LgEntidades
{
    
    public class ConteudoEmail : LgIdEntity
    {
        public string Nome { get; set; }
        public string Titulo { get; set; }
        public string Conteudo { get; set; }
        public string Idioma { get; set; }
    }
}
