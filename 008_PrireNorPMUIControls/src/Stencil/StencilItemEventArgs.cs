/*
 * Event data that hands one GraphicalElementDescriptor, given to the constructor, to event
 * handlers.
 */
using System;


using PrireNor.PM.BusinessEntities.BPMN;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Stencil
{
    public class StencilItemEventArgs : EventArgs
    {
        /// <summary>
        /// A public writable field, so any handler can replace it; the constructor stores it
        /// without a null check.
        /// </summary>
        public GraphicalElementDescriptor ItemType;  
        public StencilItemEventArgs(GraphicalElementDescriptor itemType)
        {
            this.ItemType = itemType;
        }
    }
}
