// Stand-in for Aspose.Pdf.Document (Aspose.Pdf is not served by any registry). It holds the PDF bytes
// it was given and saves them unchanged; PDF/A validation and conversion are Aspose's engine and
// throw NotSupportedException, as do laying out new pages and converting other formats (SVG) to PDF.
using System;
using System.IO;

namespace Aspose.Pdf
{
    public enum PdfFormat
    {
        PDF_A_1A,
        PDF_A_1B,
        PDF_A_2A,
        PDF_A_2B,
        PDF_A_3A,
        PDF_A_3B
    }

    public enum ConvertErrorAction
    {
        Delete,
        None
    }

    public class Document : IDisposable
    {
        private readonly byte[] _bytes;

        /// <summary>A new document built page by page; laying it out as PDF needs Aspose's engine.</summary>
        public Document()
        {
        }

        /// <summary>Converting another format (SVG, ...) to PDF needs Aspose's engine.</summary>
        public Document(string fileName, LoadOptions loadOptions)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: converting " + loadOptions.GetType().Name + " input needs Aspose's PDF engine.");
        }

        public PageCollection Pages { get; } = new PageCollection();

        public Document(Stream input)
        {
            using (var copy = new MemoryStream())
            {
                input.Position = 0;
                input.CopyTo(copy);
                _bytes = copy.ToArray();
            }
        }

        public bool Validate(string outputLogFileName, PdfFormat format)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: PDF/A validation needs Aspose's PDF engine.");
        }

        public bool Convert(string outputLogFileName, PdfFormat format, ConvertErrorAction action)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: PDF/A conversion needs Aspose's PDF engine.");
        }

        public bool Convert(Stream outputLog, PdfFormat format, ConvertErrorAction action)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: PDF/A conversion needs Aspose's PDF engine.");
        }

        public void Save(Stream output)
        {
            if (_bytes == null)
                throw new NotSupportedException("Aspose.Pdf stand-in: laying out new pages as PDF needs Aspose's PDF engine.");
            output.Write(_bytes, 0, _bytes.Length);
        }

        public void Dispose()
        {
        }
    }

    public abstract class LoadOptions
    {
    }

    public class SvgLoadOptions : LoadOptions
    {
    }

    public class PageCollection
    {
        private readonly System.Collections.Generic.List<Page> _pages = new System.Collections.Generic.List<Page>();

        public int Count { get { return _pages.Count; } }

        public Page Add()
        {
            var page = new Page();
            _pages.Add(page);
            return page;
        }
    }

    public class Page
    {
        public Paragraphs Paragraphs { get; } = new Paragraphs();
    }

    public class Paragraphs
    {
        private readonly System.Collections.Generic.List<BaseParagraph> _items = new System.Collections.Generic.List<BaseParagraph>();

        public int Count { get { return _items.Count; } }

        public void Add(BaseParagraph paragraph)
        {
            _items.Add(paragraph);
        }
    }

    public abstract class BaseParagraph
    {
    }
}

namespace Aspose.Pdf.Text
{
    public class TextFragment : BaseParagraph
    {
        public TextFragment(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
