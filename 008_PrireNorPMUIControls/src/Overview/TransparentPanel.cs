/*
 * Draws a panel that paints no background of its own and outlines its client area with a dashed
 * blue border.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PrireNor.PM.UI.Controls.Overview
{
    public class TransparentPanel : Panel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cParms = base.CreateParams;
                // OR keeps the styles the base class set and only adds this extended bit.
                cParms.ExStyle |= 0x20;
                return cParms;
            }
        }
        /// <summary>
        /// Left empty so no background fill covers what lies behind the panel.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnMove(System.EventArgs e)
        {
            // Rebuilds the window on each move, reapplying the creation parameters above.
            this.RecreateHandle();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color mms_color = Color.FromArgb(101, 147, 207);
            int pensize = 1;
            this.SuspendLayout();
            // All four sides share one colour, width and dashed style.
            ControlPaint.DrawBorder(
                 e.Graphics,
                 this.ClientRectangle,
                 mms_color, pensize, ButtonBorderStyle.Dashed,
                 mms_color, pensize, ButtonBorderStyle.Dashed,
                 mms_color, pensize, ButtonBorderStyle.Dashed,
                 mms_color, pensize, ButtonBorderStyle.Dashed
            );
            // Called after the border, so Paint handlers draw over it.
            base.OnPaint(e);
            this.ResumeLayout();
        }

    }
}
