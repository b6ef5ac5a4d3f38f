namespace PrireNor.PM.UI
{
    /// <summary>
    /// How the selected shapes of a diagram are aligned or spread (ribbon's align commands).
    /// </summary>
    public enum EAlignType
    {
        Horizontal,
        Vertical,
        Top,
        Bottom,
        Left,
        Right,
        HorizontalEvenly,
        VerticalEvenly
    }
}
