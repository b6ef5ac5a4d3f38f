#region Namespaces

#endregion

namespace PrireNor.WorkPortal.ValueObject.GraphicAnalysis
{
	#region Enums

    /// <summary>
    /// Defines all the different node types of a date range
    /// </summary>
    public enum EWPDateRangeNodeType
    {
		/// <summary>
		/// Ordered from widest to narrowest range.
		/// </summary>
		All,
        Year,
		Quart,
		Month
   }
	#endregion
}
