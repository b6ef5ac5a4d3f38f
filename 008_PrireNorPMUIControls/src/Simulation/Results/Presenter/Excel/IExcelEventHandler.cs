using System;

namespace PrireNor.PM.UI.Controls.Simulation.Results.Presenter.Excel
{
    /// <summary>
    /// Extension of the view. Implements the events of excel. This nterface
    /// Is used to isolate the view to the presenter
    /// </summary>
    internal interface IExcelEventHandler
    {
        /// <summary>
        /// Event triggered when user wants to export simulation results in an excel file
        /// </summary>
        event EventHandler ExportToExcelEvent;

        /// <summary>
        /// Exports the report information to Excel.
        /// </summary>
        void ExportToExcel();
    }
}
