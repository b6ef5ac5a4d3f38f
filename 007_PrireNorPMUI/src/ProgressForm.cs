using System;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Modal progress window: once shown it runs ProcessMethod, giving it itself as the progress
    /// tracker, and closes when the method ends. An exception thrown by the method is kept in
    /// Exception (Failed is then true) for the caller to report.
    /// </summary>
    public class ProgressForm : Form, IProgressTracker
    {
        private readonly Label _label = new Label();
        private readonly ProgressBar _progressBar = new ProgressBar();

        public ProgressForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(360, 70);
            _label.SetBounds(12, 10, 336, 20);
            _progressBar.SetBounds(12, 36, 336, 20);
            this.Controls.Add(_label);
            this.Controls.Add(_progressBar);
        }

        /// <summary>
        /// The work to run while the window is shown.
        /// </summary>
        public Action<IProgressTracker> ProcessMethod { get; set; }

        /// <summary>
        /// True when ProcessMethod threw; the exception is in Exception.
        /// </summary>
        public bool Failed { get; private set; }

        public Exception Exception { get; private set; }

        public int Maximun
        {
            get { return _progressBar.Maximum; }
            set { _progressBar.Maximum = value; }
        }

        public int Minimun
        {
            get { return _progressBar.Minimum; }
            set { _progressBar.Minimum = value; }
        }

        public string ProgressText
        {
            get { return _label.Text; }
            set { _label.Text = value; Application.DoEvents(); }
        }

        public int Value
        {
            get { return _progressBar.Value; }
            set { _progressBar.Value = Math.Max(_progressBar.Minimum, Math.Min(_progressBar.Maximum, value)); Application.DoEvents(); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                if (ProcessMethod != null)
                {
                    ProcessMethod(this);
                }
            }
            catch (Exception ex)
            {
                Failed = true;
                Exception = ex;
            }
            finally
            {
                this.Close();
            }
        }
    }
}
