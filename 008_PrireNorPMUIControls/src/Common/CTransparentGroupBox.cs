using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common
{
    public class CTransparentGroupBox : GroupBox
    {
        private System.ComponentModel.IContainer components;
        public CTransparentGroupBox()
            : base()
        {
            // UserPaint, AllPaintingInWmPaint and DoubleBuffer together make the box paint all in
            // one buffered pass, which avoids flicker.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // This style is needed so BackColor can be set to Transparent without the control
            // throwing.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only created by InitializeComponent, so it can be null here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
