/*
 * Pairs an integer id with a file posted over HTTP as an HttpPostedFileBase.
 */
using System.Web;

namespace LgVModel
{
    public class CursoExtracurricularImportacaoModel
    {
        public int IdCursoExtracurricular { get; set; }

        public HttpPostedFileBase SpreadsheetCursos { get; set; }
    }
}
