using System.Windows.Forms;

namespace Vision.Forms.Controls
{
    /// <summary>
    /// Group box that accepts a transparent back colour and paints in one buffered pass.
    /// </summary>
    public class CTransparentGroupBox : GroupBox
    {
        public CTransparentGroupBox()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }
    }
}
