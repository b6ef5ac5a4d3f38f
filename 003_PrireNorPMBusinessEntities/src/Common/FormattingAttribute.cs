namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// The attribute of a <see cref="Formatting"/> that a font change applies (All: every one).
    /// </summary>
    public enum FormattingAttribute
    {
        FontName,
        FontSize,
        FontColor,
        Bold,
        Italic,
        Strikeout,
        Underline,
        Alignment,
        All
    }
}
