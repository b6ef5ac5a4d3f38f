using System;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Extension of the view. Implements the events of Parameter type selector. This nterface
    /// Is used to isolate the view to the presenter
    /// </summary>
    internal interface IParameterTypeSelectorEvents
    {
        /// <summary>
        /// Cancel Parameter type selector event.
        /// Event raised when Cancel Parameter type selector button is clicked.
        /// </summary>
        event EventHandler ParametersTypeSelectorCancelEvent;

        /// <summary>
        /// Accept Parameter type selector event
        /// Event raised when Accept Parameter type selector button is clicked.
        /// </summary>
        event EventHandler ParametersTypeSelectorAcceptEvent;


        /// <summary>
        /// Event raised when Change Parameter type selector button is clicked.
        /// </summary> 
        event EventHandler ChangeParameterTypeEvent;

        /// <summary>
        /// Counterpart of ParametersTypeSelectorAcceptEvent; it takes no arguments, so it works
        /// only from state the implementer already holds.
        /// </summary>
        void AcceptParametersTypeSelector();

        /// <summary>
        /// Counterpart of ParametersTypeSelectorCancelEvent; it takes no arguments either.
        /// </summary>
        void CancelParametersTypeSelector();

        /// <summary>
        /// The chosen type arrives as a plain string, not as a ParameterGroupTexts entry.
        /// </summary>
        void ChangeParameterType(string validParametersType);
    }
}
