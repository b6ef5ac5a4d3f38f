// Stand-in for Aspose.Pdf.Facades (Aspose.Pdf is not served by any registry). PdfFileInfo reads the
// file header and looks for an encryption dictionary; it cannot try passwords, so any encrypted file
// counts as needing one. Joining PDF files needs Aspose's PDF engine: Concatenate throws
// NotSupportedException.
using System;
using System.IO;
using System.Text;

namespace Aspose.Pdf.Facades
{
    public class PdfFileInfo
    {
        public PdfFileInfo(Stream inputStream)
        {
            using (var copy = new MemoryStream())
            {
                long position = inputStream.Position;
                inputStream.CopyTo(copy);
                inputStream.Position = position;
                string text = Encoding.ASCII.GetString(copy.ToArray());
                IsPdfFile = text.StartsWith("%PDF-", StringComparison.Ordinal);
                IsEncrypted = IsPdfFile && text.Contains("/Encrypt");
            }
        }

        public bool IsPdfFile { get; }

        public bool IsEncrypted { get; }

        public bool HasOpenPassword { get { return IsEncrypted; } }
    }

    public class PdfFileEditor
    {
        public bool Concatenate(Stream[] inputStreams, Stream outputStream)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: joining PDF files needs Aspose's PDF engine.");
        }

        public bool Concatenate(Document[] src, Document dest)
        {
            throw new NotSupportedException("Aspose.Pdf stand-in: joining PDF files needs Aspose's PDF engine.");
        }
    }
}
