// Stand-in for DotNetBar's ButtonX (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Button; the colour table and style are kept but not drawn, the image position maps onto
// the button's text/image relation, the tooltip is shown by a WinForms ToolTip, and the sub-items
// open as a ContextMenuStrip.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private static readonly ToolTip TooltipProvider = new ToolTip();
        private eImagePosition _imagePosition;
        private string _tooltip;

        public eButtonColor ColorTable { get; set; }
        public ColorScheme ColorScheme { get; } = new ColorScheme();
        public bool FadeEffect { get; set; }

        /// <summary>When set, a click opens the sub-items as a popup menu below the button.</summary>
        public bool AutoExpandOnClick { get; set; }

        private readonly ButtonItem _popupOwner = new ButtonItem();

        /// <summary>Items of the button's popup menu; pressing one raises its click.</summary>
        public SubItemsCollection SubItems { get { return _popupOwner.SubItems; } }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            if (AutoExpandOnClick && SubItems.Count > 0)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                foreach (BaseItem item in SubItems)
                {
                    if (!item.Visible) continue;
                    BaseItem target = item;
                    ToolStripItem shown = menu.Items.Add(item.Text, item.Image);
                    shown.Enabled = item.Enabled;
                    shown.Click += (s, a) => target.RaiseClick();
                }
                menu.Show(this, new System.Drawing.Point(0, Height));
            }
        }
        public eDotNetBarStyle Style { get; set; }
        public object CommandParameter { get; set; }

        private ShapeDescriptor _shape;

        /// <summary>The outline the button is drawn in; the button's region follows it.</summary>
        public ShapeDescriptor Shape
        {
            get { return _shape; }
            set { _shape = value; UpdateRegion(); }
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateRegion();
        }

        private void UpdateRegion()
        {
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, Size);
            Region = _shape != null && _shape.CanDrawShape(bounds) ? new System.Drawing.Region(_shape.GetShape(bounds)) : null;
        }

        public eImagePosition ImagePosition
        {
            get { return _imagePosition; }
            set
            {
                _imagePosition = value;
                TextImageRelation = value == eImagePosition.Top ? TextImageRelation.ImageAboveText
                    : value == eImagePosition.Bottom ? TextImageRelation.TextAboveImage
                    : value == eImagePosition.Right || value == eImagePosition.Far ? TextImageRelation.TextBeforeImage
                    : TextImageRelation.ImageBeforeText;
            }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; TooltipProvider.SetToolTip(this, value); }
        }
    }
}
