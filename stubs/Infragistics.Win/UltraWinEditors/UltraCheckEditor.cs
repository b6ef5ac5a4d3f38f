// Stand-in for Infragistics.Win.UltraWinEditors.UltraCheckEditor (Infragistics is not served by any
// registry): a plain WinForms CheckBox; the button style and draw filter are kept, not drawn.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox
    {
        public UIElementButtonStyle ButtonStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
    }
}
