/*
 * Bundles an integer id with two uploaded files held as HttpPostedFileBase; it has no JSON
 * attributes.
 */
using Selsalio.Arquitetura.Model;
using System.Web;

namespace LgVModel
{
    public class PublicoAlvoImportacao
    {
        public int IdPublicoAlvo { get; set; }
        public HttpPostedFileBase SpreadsheetConfig { get; set; }
        public HttpPostedFileBase SpreadsheetExcecoes { get; set; }
    }
}
