// Stand-in for Aspose.Words' format detection and load options (Aspose.Words is not served by any
// registry). The format is told from the file signature: a .docx/.docm package, an OLE2 compound
// file (.doc), RTF, or unknown. Only .docx packages load (see Document); other formats need
// Aspose's engine.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public enum LoadFormat
    {
        Auto,
        Doc,
        Dot,
        Docx,
        Docm,
        Dotx,
        Dotm,
        FlatOpc,
        FlatOpcMacroEnabled,
        FlatOpcTemplate,
        FlatOpcTemplateMacroEnabled,
        Rtf,
        WordML,
        Html,
        Mhtml,
        Odt,
        Ott,
        DocPreWord60,
        Text,
        Unknown
    }

    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; }
    }

    public class FileFormatInfo
    {
        internal FileFormatInfo(LoadFormat loadFormat)
        {
            LoadFormat = loadFormat;
        }

        public LoadFormat LoadFormat { get; }

        /// <summary>Encrypted documents are not recognised by the stand-in: always false.</summary>
        public bool IsEncrypted { get { return false; } }
    }

    public static class FileFormatUtil
    {
        /// <summary>The format of the document in the stream; the stream position is restored.</summary>
        public static FileFormatInfo DetectFileFormat(Stream stream)
        {
            long position = stream.Position;
            try
            {
                var head = new byte[8];
                int read = stream.Read(head, 0, head.Length);
                stream.Position = position;
                if (read >= 4 && head[0] == 0x50 && head[1] == 0x4B)
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
                    {
                        bool isWord = zip.Entries.Any(e => e.FullName == "word/document.xml");
                        bool macros = zip.Entries.Any(e => e.FullName.EndsWith("vbaProject.bin", StringComparison.OrdinalIgnoreCase));
                        return new FileFormatInfo(!isWord ? LoadFormat.Unknown : macros ? LoadFormat.Docm : LoadFormat.Docx);
                    }
                }

                if (read == 8 && head.SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }))
                {
                    return new FileFormatInfo(LoadFormat.Doc);
                }

                if (read >= 5 && Encoding.ASCII.GetString(head, 0, 5) == "{\\rtf")
                {
                    return new FileFormatInfo(LoadFormat.Rtf);
                }

                return new FileFormatInfo(LoadFormat.Unknown);
            }
            finally
            {
                stream.Position = position;
            }
        }
    }

    public class PageSetup
    {
        public double PageWidth { get; set; }

        public double PageHeight { get; set; }
    }

    public static class ConvertUtil
    {
        /// <summary>Pixels at the given resolution (dpi) to points (1/72 inch).</summary>
        public static double PixelToPoint(double pixels, double resolution)
        {
            return pixels * 72.0 / resolution;
        }
    }
}
