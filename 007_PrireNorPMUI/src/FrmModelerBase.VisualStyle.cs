/*
 * Checks the visual-style menu entry that matches the given style, so one of the four style
 * buttons shows the current selection, or none for an unlisted value.
 */
using PrireNor.PM.BusinessEntities.UI.Common;

namespace PrireNor.PM.UI
{
    public partial class FrmModelerBase : DevComponents.DotNetBar.Office2007RibbonForm
    {
        protected void ShowSytle(EVisualStyle style)
        {
            // All four are cleared first, so the earlier selection never stays checked next to the
            // new one.
            btnBlueStyleSC.Checked = false;
            btnDarkStyleSC.Checked = false;
            btnSilverStyleSC.Checked = false;
            cpdCustomStyleSC.Checked = false;

            var tmpStyle = style;
            switch (tmpStyle)
            {
                case EVisualStyle.Blue:
                    btnBlueStyleSC.Checked = true;
                    break;
                case EVisualStyle.Dark:
                    btnDarkStyleSC.Checked = true;
                    break;
                case EVisualStyle.Silver:
                    btnSilverStyleSC.Checked = true;
                    break;
                case EVisualStyle.Custom:
                    cpdCustomStyleSC.Checked = true;
                    break;
                // Any other value leaves every button unchecked.
                default:
                    return;
            }
        }
    }
}
