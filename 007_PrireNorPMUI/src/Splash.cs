/*
 * Startup splash form that shows the release version once loaded and closes itself on the first
 * tick of a timer, which the designer code enables at a 5000 ms interval, so it stays up about
 * five seconds.
 */
using System.Windows.Forms;
using PrireNor.PM.BusinessLogic;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Splash screen shown at startup.
    /// </summary>
    public partial class Splash : Form
    {
        #region Constructor

        public Splash()
        {
            InitializeComponent();
        }

        #endregion

        #region Handle Methods

        private void Splash_Load(object sender, System.EventArgs e)
        {
            // Replaces the designer placeholder text "Ver" with the release version from the
            // application settings.
            lblVersion.Text = string.Format("Ver {0}", ApplicationSettings.ReleaseVersion);
            alphaFormTransformer1.TransformForm();
        }

        /// <summary>
        /// Close splash.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">event</param>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The timer repeats while enabled, so stopping it first keeps a later tick from
            // running Close again.
            timer1.Stop();
            this.Close();
        }

        #endregion
    }
}
