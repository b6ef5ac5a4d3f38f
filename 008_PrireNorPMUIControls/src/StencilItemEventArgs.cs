using System;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;


namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Argument for the event onclick or dobleclick for drag and drop a shape for the stencil.
    /// </summary>
    public class StencilItemEventArgs : EventArgs
    {
        /// <summary>
        /// The shape descriptor picked in the stencil. It is a public field set once by the
        /// constructor, so handlers can still overwrite it for later handlers of the same event.
        /// </summary>
        public ElementDescriptor ItemType;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="itemType">Item type</param>
        public StencilItemEventArgs(ElementDescriptor itemType)
        {
            this.ItemType = itemType;
        }
    }
}
