/*
 * Entity holding the HTML email wrapper. A non-null Template is used instead of TemplatePadrao,
 * and its {corpo} marker receives each message body.
 */
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.especificacoes;
using LgEspecificacoes;

namespace LgEntidades
{
    
    public class ConfiguracaoTemplateEmail : LgIdEntity
    {
        public string TemplatePadrao { get; set; }

        public string Template { get; set; }
        
    }
}
