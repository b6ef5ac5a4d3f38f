// Stand-in for DotNetBar's items (BaseItem, LabelItem) and their collection (DevComponents DotNetBar
// is not served by any registry): plain components holding what the program sets; the collection
// finds items by Name as DotNetBar's does.
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public class BaseItem : Component
    {
        public string Name { get; set; }
        public virtual string Text { get; set; }
    }

    public class LabelItem : BaseItem
    {
        public Color BackColor { get; set; }
        public eBorderSide BorderSide { get; set; }
        public eBorderType BorderType { get; set; }
        public int ImageIndex { get; set; }
        public int PaddingLeft { get; set; }
    }

    public class SubItemsCollection : CollectionBase
    {
        public BaseItem this[int index] { get { return (BaseItem)List[index]; } }

        public int Add(BaseItem item) { return List.Add(item); }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items) List.Add(item);
        }

        public bool Contains(string name) { return IndexOf(name) >= 0; }

        public void Remove(string name)
        {
            int i = IndexOf(name);
            if (i >= 0) List.RemoveAt(i);
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < List.Count; i++)
                if (((BaseItem)List[i]).Name == name) return i;
            return -1;
        }
    }
}
