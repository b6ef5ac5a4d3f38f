using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the Process information
/// </summary>
namespace PrireNor.WFES.Query	{
	/// <summary>
	///		This class store the information about a Process
	/// </summary>	
	public class CXMLProcessInfo : XMLResult {
        /// <summary>
		///		Process Id
		/// </summary>
    	[XmlAttribute()]
		public int Id;
		
		/// <summary>
		///		Process identifier in the system
		/// </summary>
    	[XmlAttribute()]
		public string RadNumber;
		
		/// <summary>
		///		Id parent process. In case of and Interproces subprocess
		/// </summary>
		[XmlAttribute()]
		public int ParentProcessId;
		
		/// <summary>
		///		Id parent task. In case of an Interprocess subprocess
		/// </summary>
		[XmlAttribute()]
		public int ParentTaskId;
		
		/// <summary>
		///		Parent task name. In case of an Interprocess subprocess
		/// </summary>
		[XmlAttribute()]
		public string ParentTaskName;

		/// <summary>
		///		Workflow Id that the process is running
		/// </summary>
		[XmlAttribute()]
		public int WorkflowId;
		
		/// <summary>
		///		Process Id
		/// </summary>
		[XmlAttribute()]
		public int WfClassId;
		
		/// <summary>
		///		Process status
		/// </summary>
    	[XmlAttribute()]
		public int IdCaseState;
		
		/// <summary>
		///		Process display name
		/// </summary>
		[XmlAttribute()]
		public string WfClassDisplayName;
		
		/// <summary>
		///		User who creates the Process
		/// </summary>
		[XmlAttribute()]
		public string CreatorUserName;
		
		/// <summary>
		///		Full name of the user who creates the process
		/// </summary>
		[XmlAttribute()]
		public string CreatorFullName;
		
		/// <summary>
		///		Creation datetime
		/// </summary>
		[XmlAttribute()]
		public string CreationDate;

		/// <summary>
		///		Contructor
		/// </summary>
        public CXMLProcessInfo() { }

        /// <summary>
        ///		Contructor
        /// </summary>
        /// <param name="Id"></param> Process Id
        /// <param name="IdCaseState"></param> Process state
        /// <param name="RadNumber"></param> Process identifier
        /// <param name="ParentProcessId"></param> Parent Process otherwise null
        /// <param name="ParentTaskId"></param> Parent Task Id  otherwise null
        /// <param name="ParentTaskName"></param> Parent Task name otherwise null
        /// <param name="WfClassId"></param> Process Id
        /// <param name="WorkflowId"></param> Current workflow id
        /// <param name="WfClassDisplayName"></param> Process display name
        /// <param name="CreatorUserName"></param> User who creates the Process
        /// <param name="CreatorFullName"></param> Process full name
        /// <param name="CreationDate"></param> Process creation datetime
		public CXMLProcessInfo(int Id, int IdCaseState, string RadNumber, int ParentProcessId, int ParentTaskId, string ParentTaskName, 
								int WfClassId, int WorkflowId, string WfClassDisplayName, string CreatorUserName, string CreatorFullName, DateTime CreationDate)
		{
            // ParentProcessId and ParentTaskId are ints, so a case without a parent process cannot
            // carry null here; the caller has to pass some int value instead.
            this.Id = Id;
			this.IdCaseState = IdCaseState;
            this.RadNumber = RadNumber;
            this.ParentProcessId = ParentProcessId;
            this.ParentTaskId = ParentTaskId;
            this.ParentTaskName = ParentTaskName;
            this.WfClassId = WfClassId;
            this.WorkflowId = WorkflowId;
            this.WfClassDisplayName = WfClassDisplayName;
            this.CreatorUserName = CreatorUserName;
            this.CreatorFullName = CreatorFullName;
            // Only CreationDate is converted, to the standard string form from WSDateUtils; the
            // other fields are copied as they are.
            this.CreationDate = WSDateUtils.GetStdStringFromDate(CreationDate);
        }
    }

	/// <summary>
	///		This class  contains an array of CXMLProceInfo
	/// </summary>
	public class CXMLProcessesInfo : XMLResult {

        /// <summary>
		///		Array of CXMLProcessInfo
		/// </summary>
        [XmlArray("ProcessesInfo")]
		public CXMLProcessInfo[] ProcessesInfo;

		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLProcessesInfo() {}
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="iCount"></param>
		public CXMLProcessesInfo(int iCount)
		{
			// The array has a fixed length of iCount, and slots that are not filled stay null.
			ProcessesInfo = new CXMLProcessInfo[iCount];
		}
	}
    
}
