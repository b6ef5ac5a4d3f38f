// Stand-in for DotNetBar's Controls.GroupPanel (DevComponents DotNetBar is not served by any
// registry): a plain WinForms Panel that keeps its style values; the title box is not drawn.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class GroupPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ElementStyle _style = new ElementStyle();
        private readonly ElementStyle _styleMouseDown = new ElementStyle();
        private readonly ElementStyle _styleMouseOver = new ElementStyle();

        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public bool DrawTitleBox { get; set; }
        public ElementStyle Style { get { return _style; } }
        public ElementStyle StyleMouseDown { get { return _styleMouseDown; } }
        public ElementStyle StyleMouseOver { get { return _styleMouseOver; } }
    }
}
