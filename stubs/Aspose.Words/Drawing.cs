// Stand-in for the image placement part of Aspose.Words' DocumentBuilder (Aspose.Words is not served by
// any registry). Section breaks and floating images are layout, which needs Aspose's engine: the
// builder's InsertBreak and InsertImage throw NotSupportedException.
namespace Aspose.Words
{
    public enum BreakType
    {
        ParagraphBreak,
        PageBreak,
        SectionBreakNewPage
    }
}

namespace Aspose.Words.Drawing
{
    public enum RelativeHorizontalPosition
    {
        Margin,
        Page
    }

    public enum RelativeVerticalPosition
    {
        Margin,
        Page
    }

    public enum WrapType
    {
        None,
        Inline
    }
}
