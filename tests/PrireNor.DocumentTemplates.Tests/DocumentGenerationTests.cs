using System;
using System.Collections.Generic;
using System.Text;
using PrireNor.DocumentTemplates.Factory;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Xunit;

namespace PrireNor.DocumentTemplates.Tests
{
    /// <summary>
    /// A document from a template bound to case data: as DocumentTemplatesManager does once the
    /// case values are read (MapInfoProvider, the case database), the template of the binding's
    /// format comes from DocumentTemplateFactory, is loaded with the stored template bytes, its tags
    /// get the case values and the document is exported in the configured format.
    /// </summary>
    public class DocumentGenerationTests
    {
        static DocumentGenerationTests()
        {
            Licensing.FirstAttempt();
        }

        public static TheoryData<string, byte[], Func<byte[], string>> Formats => new TheoryData<string, byte[], Func<byte[], string>>
        {
            { "TXT", Encoding.UTF8.GetBytes("Case [CaseNumber] for [Name]\nItems:\n[Foreach:Items]- [Item]\n[End]"), b => Encoding.UTF8.GetString(b) },
            { "DOCX", Templates.Docx("Case [CaseNumber] for [Name]"), Templates.DocxText },
            { "XLSX", Templates.Xlsx("Case", "[CaseNumber]", "[Name]"), Templates.XlsxText },
        };

        private static Dictionary<ITag, IValue> CaseValues()
        {
            var items = new TabledTag("Items", new ITag[] { new LiteralTag("Item") });
            return new Dictionary<ITag, IValue>
            {
                { new LiteralTag("CaseNumber"), new StringValue("R-17") },
                { new LiteralTag("Name"), new StringValue("Ada Lovelace") },
                { items, new TabledValue(new[] { new TabledValueRow(new IValue[] { new StringValue("pen") }), new TabledValueRow(new IValue[] { new StringValue("ink") }) }) },
            };
        }

        [Theory]
        [MemberData(nameof(Formats))]
        public void TemplateTagsTakeTheCaseValues(string format, byte[] template, Func<byte[], string> readText)
        {
            IDocumentTemplateServer server = DocumentTemplateFactory.Instance.CreateDocumentTemplate(format);
            server.Load(template);

            IDocument document = server.ReplaceTags(CaseValues());
            string text = readText(document.Export(DocumentTemplatesExportFormats.NATIVE));

            Assert.Contains("R-17", text);
            Assert.Contains("Ada Lovelace", text);
            Assert.DoesNotContain("[Name]", text);
            if (format == "TXT")
            {
                Assert.Equal("Case R-17 for Ada Lovelace\nItems:\n- pen\n- ink\n", text);
            }
        }

        // A case value is written as it is, also where it holds a '$' (a price, say).
        [Fact]
        public void TextTemplateWritesAValueWithADollarSignAsItIs()
        {
            IDocumentTemplateServer server = DocumentTemplateFactory.Instance.CreateDocumentTemplate("TXT");
            server.Load(Encoding.UTF8.GetBytes("Price: [Price]"));

            IDocument document = server.ReplaceTags(new Dictionary<ITag, IValue> { { new LiteralTag("Price"), new StringValue("$0.99") } });

            Assert.Equal("Price: $0.99", Encoding.UTF8.GetString(document.Export(DocumentTemplatesExportFormats.NATIVE)));
        }

        // A tag given no value leaves the rest of the text as it is.
        [Fact]
        public void TextTemplateKeepsItsTextWhenATagHasNoValue()
        {
            IDocumentTemplateServer server = DocumentTemplateFactory.Instance.CreateDocumentTemplate("TXT");
            server.Load(Encoding.UTF8.GetBytes("Dear [Name], order [Order] ships."));

            IDocument document = server.ReplaceTags(new Dictionary<ITag, IValue> { { new LiteralTag("Name"), null }, { new LiteralTag("Order"), new StringValue("R-17") } });

            Assert.Equal("Dear [Name], order R-17 ships.", Encoding.UTF8.GetString(document.Export(DocumentTemplatesExportFormats.NATIVE)));
        }

        [Theory]
        [InlineData("DOCX")]
        [InlineData("XLSX")]
        [InlineData("TXT")]
        public void PdfExportNeedsTheConversionEngine(string format)
        {
            var template = format == "DOCX" ? Templates.Docx("[Name]") : format == "XLSX" ? Templates.Xlsx("[Name]") : Encoding.UTF8.GetBytes("[Name]");
            IDocumentTemplateServer server = DocumentTemplateFactory.Instance.CreateDocumentTemplate(format);
            server.Load(template);
            IDocument document = server.ReplaceTags(new Dictionary<ITag, IValue> { { new LiteralTag("Name"), new StringValue("Ada") } });

            Assert.Throws<NotSupportedException>(() => document.Export(DocumentTemplatesExportFormats.PDF));
        }
    }
}
