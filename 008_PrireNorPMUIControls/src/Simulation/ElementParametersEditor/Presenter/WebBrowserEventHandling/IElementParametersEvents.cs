using System;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.EventArgs;
using System.Drawing;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Editor actions raised from the embedded browser; each method raises its matching event.
    /// </summary>
    public interface IElementParametersEvents
    {
        /// <summary>
        /// Called when [open resources editor clicked].
        /// </summary>
        event EventHandler OpenResourcesEditorClicked;

        /// <summary>
        /// Called when [accept button clicked].
        /// </summary>
        event EventHandler AcceptButtonClicked;

        /// <summary>
        /// Called when [cancel button clicked].
        /// </summary>
        event EventHandler CancelButtonClicked;

        /// <summary>
        /// Called when [change parameter type clicked].
        /// </summary>
        event EventHandler<ItemEventArgs<ParameterTypeSelectorModel>> ChangeParameterTypeClicked;


        /// <summary>
        /// Called when [resizing window]
        /// </summary>
        event EventHandler<ItemEventArgs<Size>> ResizingWindow;

        /// <summary>
        /// Opens the resources editor.
        /// </summary>
        void OpenResourcesEditor();

        /// <summary>
        /// Accepts the parameters editor.
        /// </summary>
        void AcceptParametersEditor();

        /// <summary>
        /// Cancels the parameters editor.
        /// </summary>
        void CancelParametersEditor();

        /// <summary>
        /// Changes the parameter editor.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="validDataTypes">The valid data types.</param>
        /// <param name="selectedDataType">Type of the selected data.</param>
        void ChangeParameterType(string parameterName, string validDataTypes, string selectedDataType);

        /// <summary>
        /// Resizes the window.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        void ResizeWindow(int width, int height);
    }
}
