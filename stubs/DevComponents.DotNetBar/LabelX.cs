// Stand-in for DotNetBar's LabelX (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Label whose left padding maps onto Padding.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelX : Label
    {
        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }

        public int PaddingLeft
        {
            get { return Padding.Left; }
            set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        }
    }
}
