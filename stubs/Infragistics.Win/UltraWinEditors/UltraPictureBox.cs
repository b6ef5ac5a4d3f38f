// Stand-in for Infragistics.Win.UltraWinEditors.UltraPictureBox (Infragistics is not served by any
// registry): a plain WinForms PictureBox whose Image is typed object, as the real one's is.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraPictureBox : PictureBox
    {
        public Color BorderShadowColor { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();

        /// <summary>The border as Infragistics names it: none, or a single line.</summary>
        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public new object Image
        {
            get { return base.Image; }
            set { base.Image = value as Image; }
        }
    }
}
