/*
 * Builds minimal template files in memory and reads the text back from generated ones. Docx writes
 * a three-part package (content types, root relationships and the main document) with
 * System.IO.Compression, and DocxText reads the paragraphs of that main part. Xlsx and XlsxText
 * use Aspose.Cells to work with column A of the first sheet.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Aspose.Cells;

namespace PrireNor.DocumentTemplates.Tests
{
    /// <summary>
    /// Template files as an author saves them (a .docx package, an .xlsx workbook, a text file),
    /// and the text read back from a generated one.
    /// </summary>
    internal static class Templates
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>One paragraph per line.</summary>
        public static byte[] Docx(params string[] paragraphs)
        {
            // Each paragraph holds one run with one text element. xml:space="preserve" keeps any
            // leading or trailing spaces.
            var body = new XElement(W + "body", paragraphs.Select(p => new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), p)))));
            var ms = new MemoryStream();
            // leaveOpen keeps ms usable after the archive is disposed. Disposing the archive
            // writes out the package, which is why ToArray comes after the using block.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                // Declares defaults for rels and xml parts and overrides /word/document.xml as the
                // main document part.
                Write(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                // The root relationship that points a reader to word/document.xml.
                Write(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Write(zip, "word/document.xml", new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body)).ToString());
            }
            return ms.ToArray();
        }

        /// <summary>The text of a .docx package's paragraphs, one line each.</summary>
        public static string DocxText(byte[] docx)
        {
            using (var zip = new ZipArchive(new MemoryStream(docx), ZipArchiveMode.Read))
            using (var s = zip.GetEntry("word/document.xml").Open())
            {
                // A paragraph's text is all its text elements joined across runs, and paragraphs
                // are joined by "\n". So an empty paragraph between "a" and "b" gives "a\n\nb".
                return string.Join("\n", XDocument.Load(s).Descendants(W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value))));
            }
        }

        /// <summary>Column A of the first sheet, one cell per row.</summary>
        public static byte[] Xlsx(params string[] rows)
        {
            var workbook = new Workbook();
            for (int i = 0; i < rows.Length; i++)
            {
                // Cell indexes are zero-based row then column, so rows[i] goes into column A of
                // row i.
                workbook.Worksheets[0].Cells[i, 0].PutValue(rows[i]);
            }
            var ms = new MemoryStream();
            workbook.Save(ms, SaveFormat.Xlsx);
            return ms.ToArray();
        }

        public static string XlsxText(byte[] xlsx)
        {
            var cells = new Workbook(new MemoryStream(xlsx)).Worksheets[0].Cells;
            var lines = new StringBuilder();
            // Always reads ten rows, and any rows after those are not read. TrimEnd then removes
            // the breaks left by empty trailing rows, so two filled rows give "a\nb".
            for (int row = 0; row < 10; row++)
            {
                lines.Append(row > 0 ? "\n" : "").Append(cells[row, 0].StringValue);
            }
            return lines.ToString().TrimEnd('\n');
        }

        private static void Write(ZipArchive zip, string name, string content)
        {
            // Writes UTF-8 without a byte-order mark, and disposing the writer closes the entry
            // stream.
            using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(content);
        }
    }
}
