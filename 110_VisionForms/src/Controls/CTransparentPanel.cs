using System.Windows.Forms;

namespace Vision.Forms.Controls
{
    /// <summary>
    /// Panel that accepts a transparent back colour and paints in one buffered pass.
    /// </summary>
    public class CTransparentPanel : Panel
    {
        public CTransparentPanel()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.BackColor = System.Drawing.Color.Transparent;
        }
    }
}
