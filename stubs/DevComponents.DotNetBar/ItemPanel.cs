// Stand-in for DotNetBar's ItemPanel (DevComponents DotNetBar is not served by any registry): a
// WinForms Panel that shows its items through a ToolStrip (see ItemHost.cs). The licence key is
// stored and never checked: no licence service stands behind this stand-in.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ItemPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly SubItemsCollection _items = new SubItemsCollection();
        private readonly ElementStyle _backgroundStyle = new ElementStyle();
        private readonly ItemStrip _strip;
        private eOrientation _orientation;

        public ItemPanel()
        {
            _strip = new ItemStrip(_items, false);
            Controls.Add(_strip);
        }

        public SubItemsCollection Items { get { return _items; } }
        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public bool ContainerControlProcessDialogKey { get; set; }
        public ImageList Images { get; set; }
        public int ItemSpacing { get; set; }
        public string LicenseKey { get; set; }
        public bool MultiLine { get; set; }
        public bool ResizeItemsToFit { get; set; }

        public eOrientation LayoutOrientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                _strip.LayoutStyle = value == eOrientation.Vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.Flow;
            }
        }

        public override void Refresh()
        {
            _strip.Rebuild();
            base.Refresh();
        }
    }
}
