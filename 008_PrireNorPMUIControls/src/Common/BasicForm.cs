/*
 * Hosts a caller-supplied control in a borderless dialog with accept and cancel buttons, and sizes
 * the dialog around that control. On an OK result it keeps the dialog open while the control, if
 * it implements IValidable, reports invalid input. Set ShowCancelButton before assigning Control,
 * because the setter reads that flag only when the control is assigned.
 */
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common
{
    public partial class BasicForm : Form
    {
        Control control;
        private bool showCancelButton;

        public BasicForm()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.DoubleBuffered = true;

            // Cancel stays hidden until a control is assigned while ShowCancelButton is true.
            btnCancel.Visible = false;
        }

        public Control Control
        {
            set
            {
                control = value;

                panMain.Controls.Clear();

                if (control != null)
                {
                    // Adds 6 px of width and 40 px of height for borders and the button panel, so
                    // a 300x200 control gives a 306x240 form.
                    Size = new System.Drawing.Size(control.Width + 6, control.Height + 40);
                    control.Dock = DockStyle.Fill;

                    panMain.Controls.Add(control);

                    if (showCancelButton)
                    {
                        btnCancel.Visible = true;
                    }
                    else
                    {
                        btnCancel.Visible = false;

                        // With cancel hidden, the accept button moves into its spot.
                        var pointCancelButton = btnCancel.Location;
                        btnAccept.Location = pointCancelButton;
                    }
                }
            }

            get { return control; }
        }

        public string TextAcceptButton
        {
            set { btnAccept.Text = value; }
        }

        public bool ShowCancelButton
        {
            set { showCancelButton = value; }
            get { return showCancelButton; }
        }

        public void HideButtons()
        {
            panButtons.Visible = false;
        }

        private void BasicForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            base.OnClosing(e);
            // An OK result is blocked when the hosted control implements IValidable and Validate
            // returns false; other results close without validation.
            if (DialogResult == DialogResult.OK)
                if (control is IValidable && (control as IValidable).Validate() == false)
                {
                    e.Cancel = true;
                }
        }
    }
}
