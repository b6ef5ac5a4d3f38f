// Stand-in for Aspose.Words.Document (Aspose.Words is not served by any registry). It reads the body
// of a .docx package (paragraphs, runs, list paragraphs, fields, tables) and writes it back as the
// package's main part, keeping the package's other parts; run formatting is not kept. Output to PDF
// or images needs Aspose's rendering engine and throws NotSupportedException.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Aspose.Words.Fields;
using Aspose.Words.Saving;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class Document : CompositeNode
    {
        private const string MainPart = "word/document.xml";
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private byte[] _package;

        public Document()
        {
            // The stub's document holds paragraphs and tables directly, with no Section or Body
            // nodes between them. In Aspose.Words, a document's children are sections.
            AppendChild(new Paragraph());
        }

        public Document(string fileName)
            : this(File.ReadAllBytes(fileName), true)
        {
        }

        public Document(Stream stream)
            : this(ReadAll(stream), true)
        {
        }

        /// <summary>Only .docx/.docm packages load; other formats need Aspose's engine.</summary>
        public Document(Stream stream, LoadOptions loadOptions)
            : this(ReadLoadable(stream, loadOptions), true)
        {
        }

        private static byte[] ReadLoadable(Stream stream, LoadOptions loadOptions)
        {
            if (loadOptions != null && loadOptions.LoadFormat != LoadFormat.Auto && loadOptions.LoadFormat != LoadFormat.Docx && loadOptions.LoadFormat != LoadFormat.Docm)
                throw new NotSupportedException("Aspose.Words stand-in: loading " + loadOptions.LoadFormat + " needs Aspose's engine.");
            return ReadAll(stream);
        }

        private Document(byte[] package, bool load)
        {
            _package = package;
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                ZipArchiveEntry main = zip.GetEntry(MainPart);
                if (main == null) throw new InvalidDataException("Aspose.Words stand-in: not a .docx package (no " + MainPart + ").");
                XDocument xml;
                using (Stream s = main.Open()) xml = XDocument.Load(s);
                ReadBlocks(xml.Root.Element(W + "body"), this);
                HasMacros = zip.Entries.Any(e => e.FullName.EndsWith("vbaProject.bin", StringComparison.OrdinalIgnoreCase));
            }
        }

        public override NodeType NodeType { get { return NodeType.Document; } }

        public bool HasMacros { get; private set; }

        /// <summary>Pages are not laid out by the stand-in; a document counts as one page.</summary>
        public int PageCount { get { return 1; } }

        public MailMerging.MailMerge MailMerge { get { return new MailMerging.MailMerge(this); } }

        /// <summary>Appends copies of the source's blocks; formatting is not modelled, so the mode changes nothing.</summary>
        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            foreach (Node node in srcDoc.Children.ToList()) AppendChild(node.Clone(true));
        }

        /// <summary>Fields are not evaluated by the stand-in; their results stay as they are.</summary>
        public void UpdateFields()
        {
        }

        public Document Clone()
        {
            return (Document)Clone(true);
        }

        public override Node Clone(bool isCloneChildren)
        {
            var copy = new Document { _package = _package, HasMacros = HasMacros };
            copy.Children.Clear();
            return CloneChildrenInto(copy, isCloneChildren);
        }

        public void Save(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            // Any other extension, .pdf or .doc included, saves a .docx package in this stub.
            // Aspose.Words picks the output format from the extension, so such a name would give
            // that format.
            SaveFormat format = extension == ".docm" ? SaveFormat.Docm : extension == ".txt" ? SaveFormat.Text : SaveFormat.Docx;
            using (var file = File.Create(fileName)) Save(file, format);
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            byte[] bytes;
            switch (saveFormat)
            {
                case SaveFormat.Docx:
                case SaveFormat.Docm:
                    bytes = WritePackage();
                    break;
                case SaveFormat.Text:
                    bytes = Encoding.UTF8.GetBytes(GetText());
                    break;
                default:
                    throw new NotSupportedException("Aspose.Words stand-in: " + saveFormat + " output needs Aspose's rendering engine.");
            }

            stream.Write(bytes, 0, bytes.Length);
        }

        public void Save(Stream stream, Saving.SaveOptions saveOptions)
        {
            // Only the options' SaveFormat is used, and every other setting on the options is
            // ignored in this stub. Aspose.Words applies those settings when it saves.
            Save(stream, saveOptions.SaveFormat);
        }

        private static void ReadBlocks(XElement container, CompositeNode parent)
        {
            if (container == null) return;
            // Only paragraphs and tables are read. Other body elements, such as content controls
            // (w:sdt) and section properties (w:sectPr), are dropped and so are missing on save.
            // Aspose.Words loads them as nodes.
            foreach (XElement block in container.Elements())
            {
                if (block.Name == W + "p")
                {
                    var paragraph = new Paragraph { IsListItem = block.Element(W + "pPr")?.Element(W + "numPr") != null };
                    parent.AppendChild(paragraph);
                    ReadInlines(block, paragraph);
                }
                else if (block.Name == W + "tbl")
                {
                    var table = (Table)parent.AppendChild(new Table());
                    foreach (XElement tr in block.Elements(W + "tr"))
                    {
                        var row = (Row)table.AppendChild(new Row());
                        foreach (XElement tc in tr.Elements(W + "tc")) ReadBlocks(tc, (Cell)row.AppendChild(new Cell()));
                    }
                }
            }
        }

        private static void ReadInlines(XElement container, Paragraph paragraph)
        {
            foreach (XElement inline in container.Elements())
            {
                if (inline.Name == W + "r")
                {
                    foreach (XElement part in inline.Elements())
                    {
                        if (part.Name == W + "t") paragraph.AppendChild(new Run(part.Value));
                        else if (part.Name == W + "tab") paragraph.AppendChild(new Run("\t"));
                        else if (part.Name == W + "instrText") paragraph.AppendChild(new Run(part.Value));
                        else if (part.Name == W + "fldChar")
                        {
                            string kind = (string)part.Attribute(W + "fldCharType");
                            if (kind == "begin") paragraph.AppendChild(new FieldStart(FieldType.FieldNone));
                            else if (kind == "separate") paragraph.AppendChild(new FieldSeparator());
                            else if (kind == "end") paragraph.AppendChild(new FieldEnd());
                        }
                    }

                    // A field's type is known once its code run has been read.
                    if (paragraph.LastChild is Run code && code.PreviousSibling is FieldStart start && start.FieldType == FieldType.FieldNone)
                        paragraph.InsertBefore(new FieldStart(FieldStart.TypeOf(code.Text)), start).ParentNode.RemoveChild(start);
                }
                else if (inline.Name == W + "fldSimple")
                {
                    string code = (string)inline.Attribute(W + "instr") ?? string.Empty;
                    paragraph.AppendChild(new FieldStart(FieldStart.TypeOf(code)));
                    paragraph.AppendChild(new Run(code));
                    paragraph.AppendChild(new FieldSeparator());
                    ReadInlines(inline, paragraph);
                    paragraph.AppendChild(new FieldEnd());
                }
                else if (inline.Name == W + "hyperlink" || inline.Name == W + "smartTag" || inline.Name == W + "ins")
                {
                    ReadInlines(inline, paragraph);
                }
            }
        }

        private byte[] WritePackage()
        {
            var body = new XElement(W + "body", Children.Select(WriteBlock));
            var main = new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body));
            using (var output = new MemoryStream())
            {
                using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                {
                    if (_package != null)
                    {
                        using (var source = new ZipArchive(new MemoryStream(_package), ZipArchiveMode.Read))
                        {
                            foreach (ZipArchiveEntry entry in source.Entries.Where(e => e.FullName != MainPart))
                            {
                                using (Stream from = entry.Open(), to = zip.CreateEntry(entry.FullName).Open()) from.CopyTo(to);
                            }
                        }
                    }
                    else
                    {
                        WriteEntry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                        WriteEntry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                    }

                    WriteEntry(zip, MainPart, main.Declaration + main.ToString(SaveOptionsNone));
                }

                return output.ToArray();
            }
        }

        private const System.Xml.Linq.SaveOptions SaveOptionsNone = System.Xml.Linq.SaveOptions.DisableFormatting;

        private static void WriteEntry(ZipArchive zip, string name, string content)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) writer.Write(content);
        }

        private static XElement WriteBlock(Node node)
        {
            if (node is Table table)
                return new XElement(W + "tbl", table.Rows.Select(row => new XElement(W + "tr",
                    ((Row)row).Children.OfType<Cell>().Select(cell => new XElement(W + "tc", cell.Children.Select(WriteBlock))))));

            var paragraph = (Paragraph)node;
            var p = new XElement(W + "p");
            if (paragraph.IsListItem)
                p.Add(new XElement(W + "pPr", new XElement(W + "numPr", new XElement(W + "numId", new XAttribute(W + "val", "1")))));
            bool inCode = false;
            foreach (Node inline in paragraph.Children)
            {
                if (inline is FieldStart) { inCode = true; p.Add(FieldChar("begin")); }
                else if (inline is FieldSeparator) { inCode = false; p.Add(FieldChar("separate")); }
                else if (inline is FieldEnd) { inCode = false; p.Add(FieldChar("end")); }
                else if (inline is Run run)
                    p.Add(new XElement(W + "r", new XElement(W + (inCode ? "instrText" : "t"), new XAttribute(XNamespace.Xml + "space", "preserve"), run.Text)));
            }

            return p;
        }

        private static XElement FieldChar(string kind)
        {
            return new XElement(W + "r", new XElement(W + "fldChar", new XAttribute(W + "fldCharType", kind)));
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
