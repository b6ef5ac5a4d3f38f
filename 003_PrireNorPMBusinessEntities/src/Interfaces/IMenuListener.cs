/*
 * Declares one callback that receives the clicked context-menu item type together with its event
 * arguments.
 */
using PrireNor.PM.BusinessEntities.UI.Common;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IMenuListener
    {
        void OnMenuItemClick(ContextMenuItemType contextMenuItemType, System.EventArgs args);
    }
}
