/*
 * Static checks for spreadsheet input: IsDuplicate counts matching cells in a range, while Cpf and
 * Email reject empty text and pass the trimmed value to the domain validators.
 */
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using OfficeOpenXml;
using System.Linq;

namespace Helpers.Excel
{
    public class WorksheetValidations
    {
        public static bool IsDuplicate(ExcelRange cells, string range, object value)
        {
            // Compares by ToString, so a numeric 5 and the text "5" match; empty cells are
            // skipped.
            var count = cells[range]
                .Where(cell => cell.Value != null && cell.Value.ToString() == value.ToString())
                .Count();

            // Needs more than one match, so a single occurrence in the range, such as the checked
            // cell itself, is not a duplicate.
            return count > 1;
        }

        public static bool Cpf(string value)
        {
            return value.IsNotEmpty() && br.ixvanor.produto.core.dominio.Core.ObjetosValor.Cpf.CpfEhValido(value.SafeTrim());
        }

        public static bool Email(string value)
        {
            return value.IsNotEmpty() && br.ixvanor.produto.core.dominio.Core.ObjetosValor.Email.EUmEmailValido(value.SafeTrim());
        }
    }
}
