// Stand-in for DotNetBar's ItemPanel (DevComponents DotNetBar is not served by any registry): a
// plain WinForms Panel holding an item list; the items are kept, not drawn. The licence key is
// stored and never checked: no licence service stands behind this stand-in.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ItemPanel : Panel
    {
        private readonly SubItemsCollection _items = new SubItemsCollection();
        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public SubItemsCollection Items { get { return _items; } }
        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public bool ContainerControlProcessDialogKey { get; set; }
        public ImageList Images { get; set; }
        public int ItemSpacing { get; set; }
        public eOrientation LayoutOrientation { get; set; }
        public string LicenseKey { get; set; }
        public bool MultiLine { get; set; }
        public bool ResizeItemsToFit { get; set; }
    }
}
