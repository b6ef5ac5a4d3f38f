using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class LongTextEditor : UserControl
    {
        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public LongTextEditor()
        {
            // Init component
            InitializeComponent();
        }
        #endregion

        
        #region Properties
        /// <summary>
        /// Gets or sets the RTF format.
        /// </summary>
        /// <value>The RTF.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Rtf
        {
            get
            {
                return rtbEditor.Rtf;
            }
            set
            {
                rtbEditor.Rtf = value;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return rtbEditor.Text;
            }
            set
            {
                rtbEditor.Text = value;
            }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            rtbEditor.Clear();
        }


        /// <summary>
        /// Handles the Enter event of the rtbEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rtbEditor_Enter(object sender, EventArgs e)
        {
            // Raises the user control's own focus events, so code watching this control sees focus
            // move in and out of the inner box.
            this.OnGotFocus(EventArgs.Empty);
        }

        /// <summary>
        /// Handles the Leave event of the rtbEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rtbEditor_Leave(object sender, EventArgs e)
        {
            this.OnLostFocus(EventArgs.Empty);
        }

        /// <summary>
        /// Handles the KeyDown event of the rtbEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void rtbEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Check ctrl + v
            if (e.Control && (e.KeyCode == Keys.V))
            {
                // Ctrl+V is handled here to paste the clipboard's text as plain text in place of
                // the selection, with the caret after it; the rest of the text keeps its
                // formatting. If the clipboard holds no text, nothing changes.
                rtbEditor.SuspendLayout();

                this.rtbEditor.Paste(DataFormats.GetFormat(DataFormats.Text));

                rtbEditor.ResumeLayout();

                // Marking the key handled stops the native paste, so the clipboard is not inserted
                // a second time.
                e.Handled = true;
            }
        }
        #endregion
    }
}
