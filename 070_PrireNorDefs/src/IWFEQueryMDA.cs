using System.Data;
namespace PrireNor.Defs {
    /// <summary>
    /// Queries the wfe in each case
    /// </summary>
    public interface IWFEQueryMDA
    {

		#region Update
		/// <summary>
		/// Gets the tasks measures
		/// </summary>
		/// <param name="sCubeName">Cube name</param>
		/// <param name="sDimension">Dimension name</param>
		/// <param name="sDimensionLevelName">Dimension Level Name</param>
		/// <param name="sMemberPropertyName">Member Property Name</param>
		/// <param name="sTaskLevel">Task level</param>
		/// <param name="iWorkflowClassId">Workflow class id</param>
		/// <param name="sMeasure">Measure</param>
		/// <returns>DataTable with the measures</returns>
		DataTable getBITasksMeasure(string sCubeName, string sDimension, string sDimensionLevelName, string sMemberPropertyName, string sTaskLevel, int iWorkflowClassId, string sMeasure);

		#endregion
    }
}
