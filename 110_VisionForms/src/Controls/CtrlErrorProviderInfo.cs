using System.ComponentModel;
using System.Windows.Forms;

namespace Vision.Forms.Controls
{
    /// <summary>
    /// ErrorProvider that remembers how it should alert the user; blinking by default.
    /// </summary>
    public class CtrlErrorProviderInfo : ErrorProvider
    {
        public CtrlErrorProviderInfo(IContainer controlContainer)
            : base(controlContainer)
        {
            AlertMode = EErrorProviderAlert.Blink;
        }

        [Browsable(true)]
        public EErrorProviderAlert AlertMode { get; set; }
    }
}
