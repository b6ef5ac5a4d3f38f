// Stand-in for Infragistics.Win.UltraWinEditors.UltraPictureBox (Infragistics is not served by any
// registry): a plain WinForms PictureBox whose Image is typed object, as the real one's is.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraPictureBox : PictureBox
    {
        public Color BorderShadowColor { get; set; }

        public new object Image
        {
            get { return base.Image; }
            set { base.Image = value as Image; }
        }
    }
}
