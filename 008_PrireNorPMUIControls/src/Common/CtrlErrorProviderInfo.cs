/*
 * Extends the WinForms ErrorProvider with an alert mode setting and a balloon tip that a
 * one-second timer clears. Its SetError passes a message on to the base provider only for
 * non-empty text in the Ballon or Blink modes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using DevComponents.DotNetBar;
namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Desc: ErrorProvider,which custom the way show the error message
    /// Class: CtrlErrorProviderInfo
    /// </summary>
    public class CtrlErrorProviderInfo : ErrorProvider
    {
        #region declaration
        BalloonTip ballon;
        Timer timer;
        /// <summary>
        /// Both constructors default this to Blink.
        /// </summary>
        EErrorProviderAlert m_eAlertMode;
        #endregion 

        #region Properties
        [Browsable(true)]
        public EErrorProviderAlert AlertMode
        {
            set
            {
                this.m_eAlertMode = value;
            }
            get
            {
                return this.m_eAlertMode;
            }
         }

        #endregion
        #region Constructor
        #region CtrlErrorProviderInfo()
        /// <summary>
        /// Constructor
        /// </summary>
        public CtrlErrorProviderInfo() : base()
        {
            this.ballon = new BalloonTip();
            // A Windows Forms timer, so Tick runs on the UI thread; the interval is one second.
            this.timer = new Timer();
            this.m_eAlertMode = EErrorProviderAlert.Blink;
            this.timer.Interval = 1000;
            this.timer.Tick += this.timer_Tick;
        }
        #endregion
        #region CtrlErrorProviderInfo(IContainer controlContainer)
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controlContainer"></param>
        public CtrlErrorProviderInfo(IContainer controlContainer) : base(controlContainer)
        {
            this.ballon = new BalloonTip();
            this.timer = new Timer();
            this.m_eAlertMode = EErrorProviderAlert.Blink;
            this.timer.Interval = 1000;
            this.timer.Tick += this.timer_Tick;
        }
        #endregion
        #endregion
        /// <summary>
        /// Declared without override, so this method hides the base one. A call through an
        /// ErrorProvider reference reaches the base SetError directly.
        /// </summary>
        public void SetError(Control control, string Value)
        {
            // Null or empty text is ignored here, so it does not clear an error already shown on
            // the control.
            if (Value != null && Value != string.Empty)
            {
                switch (this.m_eAlertMode)
                {
                    case EErrorProviderAlert.Ballon:
                        base.SetError(control, Value);
                        break;
                    case EErrorProviderAlert.Blink:
                        base.SetError(control, Value);
                        break;
                    // Any other mode shows nothing.
                    default:

                        break;
                }
               
            }
        }
        #region timer_Tick(object sender, EventArgs e)
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stops first so each start gives a single tick, then removes every balloon the tip is
            // showing.
            timer.Stop();
            ballon.RemoveAll();
        }
        #endregion
    }
}
