// Stand-in for DotNetBar's ButtonX (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Button; the colour table and style are kept but not drawn, the image position maps onto
// the button's text/image relation, and the tooltip is shown by a WinForms ToolTip.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        private static readonly ToolTip TooltipProvider = new ToolTip();
        private eImagePosition _imagePosition;
        private string _tooltip;

        public eButtonColor ColorTable { get; set; }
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
