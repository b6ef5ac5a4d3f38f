// Stand-in for DotNetBar's ButtonX (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Button; the colour table is kept but not drawn.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
    }
}
