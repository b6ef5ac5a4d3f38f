using PrireNor.PM.BusinessEntities.EventArgs;
using System;
using System.Drawing;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Extension of the view. Implements the events of Probability. This nterface
    /// Is used to isolate the view to the presenter
    /// </summary>
    public interface IProbabilityEditorEvents
    {
        /// <summary>
        /// Accept Probability editor event
        /// Event raised when Accept Probability  button is clicked.
        /// </summary>
        event EventHandler AcceptButtonClicked;

        /// <summary>
        /// Cancel Probability editor event
        /// Event raised when Cancel Probability  button is clicked.
        /// </summary>
        event EventHandler CancelButtonClicked;

        /// <summary>
        /// Resizing Probability editor event
        /// Event raised when the window is resized.
        /// </summary>
        event EventHandler<ItemEventArgs<Size>> ResizingWindow;

        /// <summary>
        /// Counterpart of AcceptButtonClicked; it takes no arguments.
        /// </summary>
        void AcceptProbabilityEditor();
        /// <summary>
        /// Counterpart of CancelButtonClicked; it takes no arguments.
        /// </summary>
        void CancelProbabilityEditor();
        /// <summary>
        /// Width and height come in as separate ints, while ResizingWindow carries them as a single
        /// Size.
        /// </summary>
        void ResizeWindow(int width, int height);
    }
}
