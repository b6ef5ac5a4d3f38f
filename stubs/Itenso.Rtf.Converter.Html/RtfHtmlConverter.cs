// Stand-in for Itenso RTF's interpreter and HTML converter (Itenso.Rtf.IRtfDocument,
// Itenso.Rtf.Support.RtfInterpreterTool, Itenso.Rtf.Converter.Html.RtfHtmlConverter), which no
// registry serves. Only the members the code calls; the conversion is handed on to RtfPipe.
namespace Itenso.Rtf
{
    /// <summary>An interpreted RTF document (here: the RTF text it was built from).</summary>
    public interface IRtfDocument
    {
        string Rtf { get; }
    }
}

namespace Itenso.Rtf.Support
{
    public static class RtfInterpreterTool
    {
        private class RtfDocument : IRtfDocument
        {
            public RtfDocument(string rtf) { Rtf = rtf; }
            public string Rtf { get; private set; }
        }

        public static IRtfDocument BuildDoc(string rtfText)
        {
            if (rtfText == null)
                throw new System.ArgumentNullException(nameof(rtfText));
            return new RtfDocument(rtfText);
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    public class RtfHtmlConverter
    {
        private readonly IRtfDocument _document;

        public RtfHtmlConverter(IRtfDocument rtfDocument)
        {
            if (rtfDocument == null)
                throw new System.ArgumentNullException(nameof(rtfDocument));
            _document = rtfDocument;
        }

        public IRtfDocument RtfDocument { get { return _document; } }

        /// <summary>Converts the document to an (X)HTML document: its content in the html's body.</summary>
        public string Convert()
        {
            return "<html><body>" + RtfPipe.Rtf.ToHtml(_document.Rtf) + "</body></html>";
        }
    }
}
