// Stand-in for DotNetBar's styling enumerations (DevComponents DotNetBar is not served by any
// registry): only the members the program names. They select looks only; the WinForms-based
// stand-in controls draw plainly whatever is chosen.
namespace DevComponents.DotNetBar
{
    public enum eButtonColor { Flat, BlueOrb, MagentaWithBackground }
    public enum eCornerType { Square, Rounded }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eColorSchemePart { PanelText, PanelBorder, BarDockedBorder }
    public enum eStyleBorderType { None, Solid }
    public enum eDotNetBarStyle { StyleManagerControlled }
    public enum eBorderSide { None }
    public enum eBorderType { None }
    public enum eOrientation { Horizontal, Vertical }
    public enum eBackgroundImagePosition { Stretch, Tile }
}
