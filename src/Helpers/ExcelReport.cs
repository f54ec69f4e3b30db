/*
 * Builds a workbook from a template and returns it as bytes: the virtual template path is mapped
 * to disk, the template is opened, and a package loaded from it writes to a memory stream. The
 * caller's callback edits the workbook before Save, and the stream's bytes are returned.
 */
using Helpers;
using OfficeOpenXml;
using System;
using System.IO;
using System.Web;

namespace Helpers
{
    public class ExcelReport
    {
        public static byte[] GenerateReport(string templatePath, Action<ExcelWorkbook> getWorkBook)
        {
            // Needs HttpContext.Current, so this runs only inside an ASP.NET request.
            string myPath = HttpContext.Current.Server.MapPath(templatePath);

            using (var file = new FileStream(myPath, FileMode.Open, FileAccess.Read))
            {
                using (var stream = new MemoryStream())
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    if (Exists(myPath))
                    {
                        using (var package = new ExcelPackage(stream, file))
                        {
                            var workBook = package.Workbook;

                            // Runs before Save, so every change the callback makes is written into
                            // the returned bytes.
                            getWorkBook(workBook);

                            package.Save();
                        }
                    }

                    return stream.ToArray();
                }
            }
        }

        private static bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
