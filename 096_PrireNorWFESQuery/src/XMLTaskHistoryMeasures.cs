using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the measures about task history
/// </summary>
namespace PrireNor.WFES.Query	
{
	/// <summary>
	///		This class stores a array of CXMLTaskHistoryMeasure
	/// </summary>	
	public class CXMLTaskHistoryMeasures : XMLResult 
	{
        /// <summary>
        ///		Array of CXMLTaskHistoryMeasure
        /// </summary>
        [XmlArray("TaskHistoryMeasures")]		
		public CXMLTaskHistoryMeasure[] TaskHistoryMeasures;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLTaskHistoryMeasures() {}
        
        /// <summary>
        ///		Constructor
        /// </summary>
        /// <param name="iCount"></param>
		public CXMLTaskHistoryMeasures(int iCount) 
		{
			// The array has a fixed length of iCount, and slots that are not filled stay null.
			TaskHistoryMeasures = new CXMLTaskHistoryMeasure[iCount];
		}
    }

    /// <summary>
	///		Store infomration about Task history measures
	/// </summary>	
	public class CXMLTaskHistoryMeasure 
    {
        /// <summary>
		///		Task Id
		/// </summary>
    	[XmlAttribute()]
		public int IdTask;
        
        /// <summary>
		///		Task done in time
		/// </summary>
		[XmlAttribute()]
		public int NClosedOnTime;
		
		/// <summary>
		///		Task done delayed
		/// </summary>
		[XmlAttribute()]
		public int NClosedOverdue;
		
		/// <summary>
		///		total cases
		/// </summary>
		[XmlAttribute()]
		public int NCases;

		/// <summary>
		///		Average of real duration
		/// </summary>
		[XmlAttribute()]
		public double AvgDuration;
		
		/// <summary>
		///		Average of the estimated duration
		/// </summary>
		[XmlAttribute()]
		public double AvgExpDuration;

        /// <summary>
        ///		Constructor
        /// </summary>
        public CXMLTaskHistoryMeasure() { }
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="IdTask"></param> Task id
		/// <param name="nClosedOnTime"></param> Task completed on time
		/// <param name="nClosedOverdue"></param> Overdue tasks
		/// <param name="nCases"></param> Ised to calculate averages
		/// <param name="avgDuration"></param> Averge of Task duration
		/// <param name="avgExpDuration"></param> Averge of Task estimated duration
        public CXMLTaskHistoryMeasure(int IdTask, int nClosedOnTime, int nClosedOverdue, int nCases, double avgDuration, double avgExpDuration)
        {
            // NCases is stored alongside the averages so that callers can weight or combine
            // averages across tasks.
            this.IdTask = IdTask;
            this.NClosedOnTime = nClosedOnTime;
            this.NClosedOverdue = nClosedOverdue;
            this.NCases = nCases;
            this.AvgDuration = avgDuration;
            // Both averages are doubles and are copied without rounding.
            this.AvgExpDuration = avgExpDuration;
        }
    }
}
