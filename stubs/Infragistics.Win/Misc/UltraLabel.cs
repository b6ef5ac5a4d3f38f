// Stand-in for Infragistics.Win.Misc.UltraLabel (Infragistics is not served by any registry): a
// plain WinForms Label; WrapText is kept, the label shows the text as given.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label
    {
        public bool WrapText { get; set; }
    }
}
