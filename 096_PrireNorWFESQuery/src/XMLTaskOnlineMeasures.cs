using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the trace events
/// </summary>
namespace PrireNor.WFES.Query	{	
	/// <summary>
	///		Container for Task Online measures
	/// </summary>	
	public class CXMLTaskOnlineMeasures : XMLResult {
        /// <summary>
        ///		Array of CXMLTaskOnlineMeasure
        /// </summary>
        [XmlArray("TaskOnlineMeasures")]		
		public CXMLTaskOnlineMeasure[] TaskOnlineMeasures;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLTaskOnlineMeasures() {}
        
        /// <summary>
        ///		Constructor
        /// </summary>
        /// <param name="iCount"></param> Measures count
		public CXMLTaskOnlineMeasures(int iCount) 
		{
			// The array has a fixed length of iCount, and the caller fills it with one measure per
			// task.
			TaskOnlineMeasures = new CXMLTaskOnlineMeasure[iCount];
		}
    }

    /// <summary>
	///		Container for Task Online measures
	/// </summary>		
    public class CXMLTaskOnlineMeasure 
    {
        /// <summary>
		///		Task id
		/// </summary>
    	[XmlAttribute()]
		public int IdTask;
        
        /// <summary>
		///		Counter of Open tasks on time
		/// </summary>
		[XmlAttribute()]
		public int NOpenOnTime;
		
		/// <summary>
		///		Counter of Open tasks overdue
		/// </summary>
		[XmlAttribute()]
		public int NOpenOverdue;
		
		/// <summary>
		///		Counter of tasks On risk
		/// </summary>
		[XmlAttribute()]
		public int NOpenOnRisk;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLTaskOnlineMeasure() { }
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="IdTask"></param> Task Id
		/// <param name="nOpenOnTime"></param> # Open tasks on time
		/// <param name="nOpenOverdue"></param> # Open Overdue tasks
		/// <param name="nOpenOnRisk"></param> # On risk tasks
        public CXMLTaskOnlineMeasure(int IdTask, int nOpenOnTime, int nOpenOverdue, int nOpenOnRisk)
        {
            // The three counters are stored as given, and nothing here checks that they are
            // consistent with each other.
            this.IdTask = IdTask;
            this.NOpenOnTime = nOpenOnTime;
            this.NOpenOverdue = nOpenOverdue;
            this.NOpenOnRisk = nOpenOnRisk;
        }
    }
}
