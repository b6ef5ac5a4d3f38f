namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Visual style a HelpForm is drawn with; the forms use the default style.
    /// </summary>
    public enum VisualStylesSupport
    {
        DefaultStyle
    }
}
