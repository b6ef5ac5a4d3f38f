// Stand-in for Aspose.Words.ImportFormatMode (Aspose.Words is not served by any registry): the
// stand-in keeps no styles, so every mode appends the same content.
namespace Aspose.Words
{
    public enum ImportFormatMode
    {
        UseDestinationStyles,
        KeepSourceFormatting,
        KeepDifferentStyles
    }
}
