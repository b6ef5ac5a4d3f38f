using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Menu manager
    /// </summary>
    public partial class DiagramMenuManager : IDisposable
    {
        /// <summary>
        /// Disposes the menu tool.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void DisposeMenuTool(ref PopupMenuTool obj)
        {
            // Null is accepted so callers can release menu tools that were never created; the ref
            // parameter lets the caller's field be cleared too.
            if (obj == null)
            {
                return;
            }

            obj.Dispose();
            // Clearing the caller's reference makes a second call a no-op instead of disposing
            // twice.
            obj = null;
        }
    }
}
