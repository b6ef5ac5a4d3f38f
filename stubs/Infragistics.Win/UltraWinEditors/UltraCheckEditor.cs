// Stand-in for Infragistics.Win.UltraWinEditors.UltraCheckEditor (Infragistics is not served by any
// registry): a plain WinForms CheckBox; the button style, glyph style and draw filter are kept, not drawn.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public UIElementButtonStyle ButtonStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public GlyphStyle GlyphStyle { get; set; }
        public new Appearance Appearance { get; set; } = new Appearance();
        public EditCheckStyle Style { get; set; }
        public object Value { get { return Checked; } set { Checked = value is bool b && b; } }
    }
}
