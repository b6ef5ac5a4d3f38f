/*
 * Builds Aspose.Cells workbooks and turns them into in-memory byte arrays, as XLSX or as Excel
 * 97-2003 XLS; callers create a workbook, fill it, then pass it to one of the two Get methods.
 */
using Aspose.Cells;
using System.IO;
using System.Linq;

namespace PrireNor.PAL.XPath.FileManager
{
    public class SaveExcelOutputUtil
    {
        public static Workbook BuildExcelXLSXWorkbook()
        {
            return new Workbook(FileFormatType.Xlsx);
        }

        public static Workbook BuildExcelXLSWorkbook()
        {
            // The saving method, not this constructor, decides the written file format.
            return new Workbook();
        }

        public static byte[] GetExcelXLSXFileBytes(Workbook workbook)
        {
            var xlsDocument = new byte[] { };
            using (var memoryStream = new MemoryStream())
            {
                workbook.Save(memoryStream, SaveFormat.Xlsx);
                // ToArray copies the buffer, so the returned bytes outlive the disposed stream.
                xlsDocument = memoryStream.ToArray();
            }

            return xlsDocument;
        }

        public static byte[] GetExcelXLSFileBytes(Workbook workbook)
        {
            var xlsDocument = new byte[] { };
            using (var memoryStream = new MemoryStream())
            {
                // The legacy binary format allows at most 65536 rows per sheet.
                workbook.Save(memoryStream, new XlsSaveOptions(SaveFormat.Excel97To2003));
                xlsDocument = memoryStream.ToArray();
            }

            return xlsDocument;
        }
    }
}
