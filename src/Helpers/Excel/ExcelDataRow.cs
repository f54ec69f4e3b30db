/*
 * Wraps one worksheet row as a dynamic object: the constructor reads, for the given row, the cell
 * under each named column into a case-insensitive dictionary, and dynamic member reads look names
 * up there. The row also carries an error message, which SetError replaces, SetErrors appends to
 * and HasError tests.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using OfficeOpenXml;
using System;

namespace Helpers.Excel
{
    public class ExcelDataRow : DynamicObject
    {
        public int RowIndex { get; protected set; }
        public string ErrorMessage { get; protected set; }
        public bool HasError => ErrorMessage.IsNotEmpty();

        private readonly IDictionary<string, object> dictionary = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

        public ExcelDataRow(int rowIndex, string[] columns, ExcelRange cells)
        {
            RowIndex = rowIndex;

            columns.EachWithIndex((column, cellIndex) =>
            {
                // Add throws ArgumentException if two columns share a name, in any casing.
                dictionary.Add(column, cells[rowIndex, cellIndex].Value);
            }, 1);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var name = binder.Name.ToLowerInvariant();
            return dictionary.TryGetValue(name, out result);
        }

        public void SetError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public void SetErrors(IEnumerable<string> errors)
        {
            // Appends without a separator before existing text; errors "a" and "b" add "a;b".
            ErrorMessage += string.Join(";", errors);
        }
    }
}
