// Stand-in for Infragistics.Win.Office2007ColorTable (Infragistics is not served by any registry): the
// colour scheme in force (Blue) and the named colours the program reads, from the system palette.
using System.Drawing;

namespace Infragistics.Win
{
    public static class Office2007ColorTable
    {
        public static Office2007ColorScheme ColorScheme { get; set; } = Office2007ColorScheme.Blue;
        public static Office2007Colors Colors { get; } = new Office2007Colors();
    }

    public class Office2007Colors : MicrosoftColorTable
    {
        public Color ApplicationMenuFooterToolGradientDark { get { return SystemColors.ControlDark; } }
        public Color ApplicationMenuSideStripGradientLight { get { return SystemColors.ControlLight; } }
        public Color ButtonForeColor { get { return SystemColors.ControlText; } }
        public Color ButtonGroupBorderInner { get { return SystemColors.ControlLight; } }
        public Color ColorBoxHotTrackedBorder1 { get { return SystemColors.Highlight; } }
        public Color ColorBoxHotTrackedBorder2 { get { return SystemColors.HotTrack; } }
        public Color DockManagerCaptionInactiveGradientDark { get { return SystemColors.InactiveCaption; } }
        public Color EditorActiveBackColor { get { return SystemColors.Window; } }
        public Color EditorBackColor { get { return SystemColors.Window; } }
        public Color EditorBorder { get { return SystemColors.ControlDark; } }
        public Color EditorForeColor { get { return SystemColors.WindowText; } }
        public Color GroupBoxContentAreaGradientDark { get { return SystemColors.Control; } }
        public Color GroupBoxContentAreaGradientLight { get { return SystemColors.ControlLightLight; } }
        public Color PagerButtonHotTrackedGradientDark { get { return SystemColors.ControlDark; } }
        public Color PagerButtonHotTrackedGradientLight { get { return SystemColors.ControlLight; } }
        public Color PopupRibbonGroupButtonPressedBorderColor { get { return SystemColors.ControlDarkDark; } }
        public Color PopupRibbonGroupButtonPressedBorderColor2 { get { return SystemColors.ControlDark; } }
        public Color PopupRibbonGroupButtonPressedGradientLight { get { return SystemColors.ControlLight; } }
        public Color RoundedFormBorderOuterInactive { get { return SystemColors.InactiveBorder; } }
        public Color ScrollBarThumbHorizontalBackColor { get { return SystemColors.ScrollBar; } }
    }
}

namespace Infragistics.Win
{
    /// <summary>Colours of the Microsoft-style menus and tool bars.</summary>
    public class MicrosoftColorTable
    {
        public Color MainMenuToolForecolor { get { return SystemColors.MenuText; } }
    }
}
