using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using OfficeOpenXml;
using System.IO;
using System;

namespace Helpers.Excel
{
    /// <summary>
    /// Reads and writes worksheets through EPPlus.
    /// </summary>
    public class WorksheetIO
    {
        /// <summary>
        /// Creates the output at path from templatePath, and the action can change the sheets.
        /// An existing file at path is truncated before it is written.
        /// </summary>
        public static void Write(string templatePath, string path, Action<ExcelWorksheets> action)
        {
			using (var file = new FileStream(templatePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (var outputStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
					using (var excelPackage = new ExcelPackage(outputStream, file))
					{
						var worksheets = excelPackage.Workbook.Worksheets;

                        action?.Invoke(worksheets);

						excelPackage.Save();
					}
		}

        /// <summary>
        /// Calls the action once for each row from firstRow through the last used row. An empty
        /// sheet has no Dimension and no rows to read.
        /// </summary>
        public static void Read(string path, int worksheetIndex, Action<int, ExcelWorksheet> action, int firstRow)
        {
			using (var inputStreamFromWebRequest = new FileStream(path, FileMode.Open))
				using (var package = new ExcelPackage(inputStreamFromWebRequest))
				{
					var worksheet = package.Workbook.Worksheets[worksheetIndex];
					var end = worksheet.Dimension == null ? firstRow - 1 : worksheet.Dimension.End.Row;

                    for (int rowNum = firstRow; rowNum <= end; rowNum++)
                    {
                        action?.Invoke(rowNum, worksheet);
                    }
				}
		}

        /// <summary>
        /// Yields each row as a column-to-text dictionary, using each cell's displayed text and
        /// 1-based column positions.
        /// </summary>
        public static IEnumerable<object> Read(Stream file, string[] columns, int worksheetPosition = 0, int firstRow = 1)
        {
			// Evaluation is deferred, and the caller's stream is disposed when enumeration
			// finishes or is abandoned.
			using (var package = new ExcelPackage())
				using (var stream = file)
				{
					package.Load(stream);
					var ws = package.Workbook.Worksheets[worksheetPosition];

					for (var rowNum = firstRow; ws.Dimension != null && rowNum <= ws.Dimension.End.Row; rowNum++)
					{
						var data = new Dictionary<string, string>();

                        columns.EachWithIndex((column, i) =>
                        {
                            data.Add(column, ws.Cells[rowNum, i].Text);
                        }, 1);

						yield return data;
					}
				}
		}
    }
}
