// Stand-in for Aspose.Pdf.Document (Aspose.Pdf is not served by any registry). It holds the PDF bytes
// it was given and saves them unchanged; PDF/A validation and conversion are Aspose's engine and
// throw NotSupportedException.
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
            output.Write(_bytes, 0, _bytes.Length);
        }

        public void Dispose()
        {
        }
    }
}
