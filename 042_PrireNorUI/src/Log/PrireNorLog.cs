using System.Data;
using System.Resources;

using PrireNor.UI.Util;
using PrireNor.Defs;

namespace PrireNor.UI.Log
{
    /// <summary>
    /// ADMINUSER is the only log type defined.
    /// </summary>
    public enum PrirenorLogType
    {
        ADMINUSER
    }

    /// <summary>
    /// Interface for render the log controls
    /// </summary>
    public interface IPrireNorLogRender
    {
        /// <summary>
        /// Gets the logs data table
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable getLogDataTable(PrireNor.BL.Archiving.IDataLogFacade blLog);

        /// <summary>
        /// Gets the column header
        /// </summary>
        /// <param name="columnName">Column name</param>
        /// <returns>Column header</returns>
        string getColumnHeader(string columnName);

        /// <summary>
        /// Indicates if the column is enabled to render
        /// </summary>
        /// <param name="columnName">Column name</param>
        /// <returns>Is enabled?</returns>
        bool isColumnEnabled(string columnName);

        /// <summary>
        /// Gets the back button text
        /// </summary>
        /// <returns> string</returns>
        string getBackButtonText();

        /// <summary>
        /// Gets the back URL
        /// </summary>
        /// <returns>back URL</returns>
        string getBackURL();

        /// <summary>
        /// Gets the log title
        /// </summary>
        /// <returns>Title</returns>
        string getLogTitle();

        /// <summary>
        /// Gets the log grid Title
        /// </summary>
        /// <returns>Grid Title</returns>
        string getGridTitle();

        /// <summary>
        /// This method allow render a additional columns in the grid
        /// </summary>
        /// <param name="e">Arguments</param>
        /// <param name="H">Instance of the render HTML class</param>
        void renderDetails(CFieldRenderHookArgs e, CHTML H);

        /// <summary>
        /// Sets the class with the parameters
        /// </summary>
        /// <param name="parameters">Name Value collection with the parameters</param>
        void setParameters(System.Collections.Specialized.NameValueCollection parameters);
    }
}
