// Stand-in for DotNetBar's styling enumerations (DevComponents DotNetBar is not served by any
// registry): only the members the program names. They select looks only; the WinForms-based
// stand-in controls draw plainly whatever is chosen.
namespace DevComponents.DotNetBar
{
    public enum eButtonColor { Flat, BlueOrb, MagentaWithBackground, BlueWithBackground, Magenta, Office2007WithBackground, OrangeWithBackground, Orange, Blue }
    public enum eBarState { Expanded, Collapsed }
    public enum eCornerType { Square, Rounded, Diagonal, Rectangular }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eColorSchemePart
    {
        None, PanelText, PanelBorder, BarDockedBorder, BarBackground, BarBackground2, ButtonItemText, ButtonText, ItemBorder,
        ItemHotBackground, ItemHotBackground2, ItemHotBorder, ItemHotText, ItemPressedBackground, ItemPressedBackground2,
        ItemPressedBorder, ItemPressedText, ItemText, PanelBackground, PanelBackground2
    }
    public enum eStyleBorderType { None, Solid, Dash, Dot, Double, Etched }
    public enum eDotNetBarStyle { StyleManagerControlled, Metro, Office2003, Office2007, Office2010, VS2005, Windows2000, OfficeXP }
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum eBorderType { None, SingleLine, Etched, RaisedInner, Sunken, Raised, DoubleLine }
    public enum eOrientation { Horizontal, Vertical }
    public enum eBackgroundImagePosition { Stretch, Tile, Absolute, Center, Left, MiddleCenter, MiddleRight, TopLeft, TopRight, BottomLeft, BottomRight }
    public enum eBallonStyle { Balloon, Alert, Office2007Alert }
    public enum eCheckBoxPosition { Left, Right, Top, Bottom }
    public enum eCheckBoxStyle { CheckBox, RadioButton }
    public enum eGrabHandleStyle { None, ResizeHandle, Office2003 }
    public enum eHorizontalItemsAlignment { Left, Center, Right }
    public enum eVerticalItemsAlignment { Top, Middle, Bottom }
    public enum eImagePosition { Left, Right, Top, Bottom, Far }
    public enum ePopupAnimation { ManagerControlled, Default, None, Slide, Fade }
    public enum eShortcut { None = 0, CtrlB = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B), CtrlI = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I), CtrlU = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U), CtrlC = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C), CtrlV = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V) }
    public enum eTabItemColor { Default, Blue, Yellow, Green, Orange, Red, Purple }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox, MultiLine, MultilineNoNavigationBox, MultilineWithNavigationBox }
    public enum eTabStripStyle { Flat, Office2007Dock, Office2007Document, Metro, VS2005, SimulatedTheme }
    public enum eTooltipColor { Default, Gray, Lemon, Blue, Yellow, Green, Magenta, Office2007Tooltip }
    public enum eWatermarkBehavior { HideOnFocus, HideNonEmpty }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }
    public enum eHotTrackingStyle { Default, None, Color, Image }
}
