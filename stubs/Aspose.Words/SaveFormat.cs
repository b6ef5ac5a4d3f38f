// Stand-in for Aspose.Words.SaveFormat (Aspose.Words is not served by any registry).
namespace Aspose.Words
{
    public enum SaveFormat
    {
        Unknown,
        Text,
        Docx,
        Docm,
        Pdf,
        Bmp,
        Emf,
        Jpeg,
        Png,
        Tiff
    }
}
