// Stand-in for DotNetBar's DevComponents.Editors.ComboItem (DevComponents DotNetBar is not served by
// any registry): an entry of a ComboBoxItem/ComboBoxEx list; shows its Text.
using System;
using System.ComponentModel;

namespace DevComponents.Editors
{
    public class ComboItem : Component
    {
        public ComboItem() { }
        public ComboItem(string text) { Text = text; }

        public string Text { get; set; }
        public object Tag { get; set; }
        public string FontName { get; set; }
        public bool CanCustomize { get; set; }
        public bool Checked { get; set; }

        public event EventHandler Click;

        public void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }

        public override string ToString() { return Text; }
    }
}
