/*
 * Builds minimal Word and Excel templates in memory, checks which tags FindTags extracts from
 * them, and checks the XML written for a template mapping. The Word reader joins text across runs
 * before looking for [tags]. It turns a [Foreach:X] … [End] region into a TabledTag whose columns
 * are the tags inside it, and rejects an [End] with no opening Foreach. The Excel reader finds
 * tags amid other cell text, including two in one cell.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Aspose.Cells;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Docx;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx;
using Prirenor.Metadata.Interop.DocumentTemplates;
using Xunit;

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>The Word template reader the document templates rest on: custom [tags] become merge fields.</summary>
    public class DocumentTemplateTests
    {
        /// <summary>
        /// Writes a zip holding only word/document.xml; each inner array is one paragraph and each
        /// string one run, so a tag can be split across runs on purpose.
        /// </summary>
        private static byte[] Docx(params string[][] paragraphs)
        {
            var body = new StringBuilder();
            foreach (string[] runs in paragraphs)
                body.Append("<w:p>" + string.Concat(runs.Select(r => "<w:r><w:t xml:space=\"preserve\">" + r + "</w:t></w:r>")) + "</w:p>");
            using (var output = new MemoryStream())
            {
                // leaveOpen is true so output can still be read after the archive is disposed,
                // which is when the zip's central directory gets written.
                using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                    writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>");
                // Taken after the archive's using block has ended, so the bytes form a complete
                // zip.
                return output.ToArray();
            }
        }

        [Fact]
        public void FindTagsTurnsTagsAndForeachRegionsIntoTags()
        {
            // Word often splits a tag over several runs; "[Customer]" is split here.
            byte[] template = Docx(new[] { "Dear [Cust", "omer]," }, new[] { "[Foreach:Orders]" }, new[] { "Item [Price]" }, new[] { "[End]" });
            var document = new DocxDocumentTemplate();
            document.Load(template);

            ITag[] tags = document.FindTags();

            // [Price] sits inside the Orders region, so it does not appear at the top level, only
            // as a column of the table tag.
            Assert.Equal(new[] { "Customer", "Orders" }, tags.Cast<NamedTag>().Select(t => t.TagName));
            var orders = Assert.IsType<TabledTag>(tags[1]);
            Assert.Equal("Price", Assert.IsType<LiteralTag>(Assert.Single(orders.Columns)).TagName);
        }

        [Fact]
        public void FindTagsRejectsAnEndWithoutForeach()
        {
            var document = new DocxDocumentTemplate();
            document.Load(Docx(new[] { "[Name]" }, new[] { "[End]" }));

            Assert.Throws<EndTagWithoutStartTagException>(() => document.FindTags());
        }

        [Fact]
        public void XlsxFindTagsFindsTagsAmidTextAndTwoInOneCell()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Cells[0, 0].PutValue("Dear [Customer],");
            workbook.Worksheets[0].Cells[1, 0].PutValue("[City] [Zip]");
            var document = new XlsxDocumentTemplate();
            document.Load(workbook);

            ITag[] tags = document.FindTags();

            Assert.Equal(new[] { "Customer", "City", "Zip" }, tags.Cast<NamedTag>().Select(t => t.TagName));
        }

        [Fact]
        public void MappingXmlWithLinksButNoFunctionsWritesAnEmptyFunctionsElement()
        {
            var mapping = new TemplateMappingJson
            {
                Layout = "<Layout />",
                Links = new List<TemplateMappingItemJson>
                {
                    new TemplateMappingItemJson { IdFunction = 5, ToField = new TemplateMappingToFieldJson { Xpath = "Name" } }
                }
            };

            // The expected XML has an empty Functions element because there are links but no
            // functions. fromField is "1RI: " with a trailing space, and toField joins the
            // template name "Letter" with the link's xpath.
            string xml = Util.ConvertToMappingInfoAndLayoutXml(mapping, "Case", "Letter");

            Assert.Equal("<doc><Layout /><Mapping><Functions /><Links fromPrireNor=\"True\" toPrireNor=\"False\">"
                + "<Map fromField=\"1RI: \" fromId=\"5\" toField=\"1RI:Letter.Name\" /></Links></Mapping></doc>", xml);
        }
    }
}
