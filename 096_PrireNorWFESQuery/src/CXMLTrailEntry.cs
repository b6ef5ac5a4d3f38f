using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the trace events
/// </summary>
namespace PrireNor.WFES.Query	{
	/// <summary>
	///		Store all the trail entry info
	/// </summary>	
	public class CXMLTrailEntry	{
		/// <summary>
		///		Trail Entry Id
		/// </summary>
    	[XmlAttribute()]
		public long Id;
        
        /// <summary>
		///		Case Id
		/// </summary>
		[XmlAttribute()]
		public int CaseId;
        
        /// <summary>
		///		Transition Id
		/// </summary>
		[XmlAttribute()]
		public int TransitionId;
        
        /// <summary>
		///		User Id
		/// </summary>
		[XmlAttribute()]
		public int UserId;
        
        /// <summary>
		///		Date of the trail entry
		/// </summary>
		[XmlAttribute()]
		public string EntryDate;
        
        /// <summary>
		///		Task id from
		/// </summary>
		[XmlAttribute()]
		public int TaskFromId;
        
        /// <summary>
		///		Task id to
		/// </summary>
		[XmlAttribute()]
		public int TaskToId;
        
        /// <summary>
		///		Workitem from
		/// </summary>
		[XmlAttribute()]
		public long WorkItemFromId;
        
        /// <summary>
		///		Workitem To
		/// </summary>
		[XmlAttribute()]
		public long WorkItemToId;
        
        /// <summary>
		///		Fullname of the user involucrate in the trail  entry
		/// </summary>
		[XmlAttribute()]
		public string UserFullName;

        /// <summary>
		///		User name in the trail entry
		/// </summary>
		[XmlAttribute()]
		public string UserName;
        
        /// <summary>
		///		User domain in the trail entry
		/// </summary>
		[XmlAttribute()]
		public string UserDomain;
        
        /// <summary>
		///		Position  id in the trail entry
		/// </summary>
		[XmlAttribute()]
		public int UserPositionId;
        
        /// <summary>
		///		User Area Id
		/// </summary>
		[XmlAttribute()]
		public int UserAreaId;
        
        /// <summary>
		///		User Location Id
		/// </summary>
		[XmlAttribute()]
		public int UserLocationId;
        
        /// <summary>
		///		User Position name
		/// </summary>
		[XmlAttribute()]
		public string UserPositionName;
        
        /// <summary>
		///		User Location name
		/// </summary>
		[XmlAttribute()]
		public string UserLocationName;
        
        /// <summary>
		///		User Area name
		/// </summary>
		[XmlAttribute()]
		public string UserAreaName;

        /// <summary>
		///		Current Workflow Id
		/// </summary>
		[XmlAttribute()]
		public int WorkflowId;

		/// <summary>
        ///		Constructor
        /// </summary>
        public CXMLTrailEntry() { }
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="Id"></param>
    	/// <param name="CaseId"></param>
    	/// <param name="TransitionId"></param>
    	/// <param name="UserId"></param>
    	/// <param name="EntryDate"></param>
    	/// <param name="TaskFromId"></param>
    	/// <param name="TaskToId"></param> 
    	/// <param name="WorkItemFromId"></param> 
    	/// <param name="WorkItemToId"></param> 
    	/// <param name="UserFullName"></param>
    	/// <param name="UserName"></param> 
    	/// <param name="UserDomain"></param> 
    	/// <param name="UserPositionId"></param>
    	/// <param name="UserAreaId"></param>  
    	/// <param name="UserLocationId"></param> 
    	/// <param name="UserPositionName"></param> 
    	/// <param name="UserLocationName"></param> 
    	/// <param name="UserAreaName"></param> 
		/// <param name="workflowId"></param>
        public CXMLTrailEntry(long Id, int CaseId, int TransitionId, int UserId, 
			                  DateTime EntryDate, int TaskFromId, int TaskToId, 
							  long WorkItemFromId, long WorkItemToId, string UserFullName,
							  string UserName, string UserDomain, int UserPositionId,
							  int UserAreaId, int UserLocationId, string UserPositionName, 
							  string UserLocationName, string UserAreaName, int workflowId)
        {
            // Each argument is copied one to one; only EntryDate is converted, because the
            // serialized field is a string while the parameter is a DateTime.
            this.Id = Id; this.CaseId = CaseId; this.TransitionId = TransitionId; 
            // The date goes through WSDateUtils.GetStdStringFromDate so every result class in this
            // layer emits dates in the same string form.
            this.UserId = UserId; this.EntryDate = WSDateUtils.GetStdStringFromDate(EntryDate);
            this.TaskFromId = TaskFromId; this.TaskToId = TaskToId; 
            // The from and to ids are longs to match the long work item Id used in CXMLWorkItem.
            this.WorkItemFromId = WorkItemFromId; this.WorkItemToId = WorkItemToId;
            // The user details are flattened into the entry itself, not held as a nested CXMLUser,
            // so they serialize as attributes of the trail entry element.
            this.UserFullName = UserFullName; this.UserName = UserName;
            this.UserDomain = UserDomain; this.UserPositionId = UserPositionId;
            this.UserAreaId = UserAreaId; this.UserLocationId = UserLocationId;
            this.UserPositionName = UserPositionName; 
            this.UserLocationName = UserLocationName; 
            this.UserAreaName = UserAreaName;
			// The parameter is lower-case workflowId, so the this. prefix is not needed here, but
			// it keeps the style of the other assignments.
			this.WorkflowId = workflowId;
        }
    }
}
