using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Docx;
using Xunit;

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>The Word template reader the document templates rest on: custom [tags] become merge fields.</summary>
    public class DocumentTemplateTests
    {
        private static byte[] Docx(params string[][] paragraphs)
        {
            var body = new StringBuilder();
            foreach (string[] runs in paragraphs)
                body.Append("<w:p>" + string.Concat(runs.Select(r => "<w:r><w:t xml:space=\"preserve\">" + r + "</w:t></w:r>")) + "</w:p>");
            using (var output = new MemoryStream())
            {
                using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                    writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>");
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
    }
}
