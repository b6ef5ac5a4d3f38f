// Stand-in for Infragistics.Win.Misc.UltraLabel (Infragistics is not served by any registry): a
// plain WinForms Label; its Appearance's colours are applied, WrapText is kept.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private Appearance _appearance = new Appearance();

        public bool WrapText { get; set; }
        public Appearance Appearance { get { return _appearance; } set { _appearance = value ?? new Appearance(); _appearance.ApplyTo(this); } }
        public UIElementBorderStyle BorderStyleInner { get; set; }
        public UIElementBorderStyle BorderStyleOuter { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }
    }
}
