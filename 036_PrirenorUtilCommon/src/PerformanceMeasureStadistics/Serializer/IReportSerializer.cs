namespace Prirenor.UtilCommon.PerformanceMeasureStadistics.Serializer
{
    /// <summary>
    /// Describe the methods that a class need to Retrive or send Report
    /// </summary>
    public interface IReportSerializer
    {
        /// <summary>
        /// Serialize the arr of Report and save it in the path
        /// </summary>
        /// <param name="path">full location and name of file.</param>
        /// <param name="reports">Reports array to serialize</param>
        void SerializeReport(string path = null, params Report[] reports);
    }
}
