using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the workItems
/// </summary>
namespace PrireNor.WFES.Query	{
	/// <summary>
	///		This class contain the information about a WorkItem
	/// </summary>	
	public class CXMLWorkItem	{
		/// <summary>
		///		Id - Unique key
		/// </summary>
    	[XmlAttribute()]
		public long Id;
        
        /// <summary>
		///		CaseId - Unique key
		/// </summary>
		[XmlAttribute()]
		public int CaseId;
        
        /// <summary>
		///		TaskId - Unique key
		/// </summary>
		[XmlAttribute()]
		public int TaskId;
        
        /// <summary>
		///		State of the workitem: 1-Scheduled;2-Enabled;3-Active;5-AbortRequested;6-Completed;7-Preterminated;9-Error
		/// </summary>
		[XmlAttribute()]
		public int StateId;
        
        /// <summary>
		///		Workitem enabled datetime
		/// </summary>
		[XmlAttribute()]
		public string EntryDate;
        
        /// <summary>
		///		Actual duration of the workitem en days
		/// </summary>
		[XmlAttribute()]
		public int Duration;
        
        /// <summary>
		///		Workitem estimated completion date
		/// </summary>
		[XmlAttribute()]
		public string EstimatedSolutionDate;
        
        /// <summary>
		///		Parent Workitem
		/// </summary>
		[XmlAttribute()]
		public long ParentWorkItemId;

		/// <summary>
		///		Users array assigned to the workitem
		/// </summary>
		[XmlArray("Assignees")]
		public CXMLUser[] Assignees;

		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLWorkItem() { }
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="CaseId"></param>
		/// <param name="TaskId"></param>
		/// <param name="StateId"></param>
		/// <param name="EntryDate"></param>
		/// <param name="Duration"></param>
		/// <param name="EstimatedSolutionDate"></param>
		/// <param name="idParentWorkItem"></param>
        public CXMLWorkItem(long Id, int CaseId, int TaskId, int StateId, DateTime EntryDate, int Duration, DateTime EstimatedSolutionDate, long idParentWorkItem)
        {
            // The Assignees array is left null here and is only created by the first AddAssignee
            // call.
            this.Id = Id; this.CaseId = CaseId; this.TaskId = TaskId; this.StateId = StateId;
            // Both dates are converted to the standard string form because the serialized fields
            // are strings.
            this.EntryDate = WSDateUtils.GetStdStringFromDate(EntryDate); this.Duration = Duration; 
            this.EstimatedSolutionDate = WSDateUtils.GetStdStringFromDate(EstimatedSolutionDate);
			// The field name ParentWorkItemId differs from the parameter name idParentWorkItem.
			this.ParentWorkItemId = idParentWorkItem;
        }

		/// <summary>
		/// Add a User to the Assignees array
		/// </summary>
		/// <param name="i"></param> Index position
		/// <param name="UserId"></param> User Id
		/// <param name="UserFullName"></param> User full name
		/// <param name="UserName"></param> User login name
		/// <param name="UserDomain"></param> User domain
		/// <param name="UserPositionId"></param> User position Id
		/// <param name="UserAreaId"></param> User area Id
		/// <param name="UserLocationId"></param> User Location Id
		/// <param name="UserPositionName"></param> User position name
		/// <param name="UserLocationName"></param> User location name
		/// <param name="UserAreaName"></param> User Area name
		public void AddAssignee(int i, int UserId, string UserFullName, string UserName, string UserDomain, int UserPositionId, int UserAreaId, int UserLocationId, string UserPositionName, string UserLocationName, string UserAreaName)
		{
			// The array is created lazily on the first assignee, so a work item with no assignees
			// serializes with no Assignees content.
			if(Assignees == null)
			{
				//By default a workitem can has a maximum of 10 assigned users.
				Assignees = new CXMLUser[10];
			}

			// i must be between 0 and 9; an index of 10 or more throws IndexOutOfRangeException.
			// An existing entry at the same index is replaced, and unused slots stay null.
			Assignees[i] = new CXMLUser(UserId, UserFullName, UserName, UserDomain, UserPositionId, UserAreaId, UserLocationId, UserPositionName, UserLocationName, UserAreaName);
		}
    }
    
    /// <summary>
	///		This class contain the information about an array of WorkItems
	/// </summary>			
	public class CXMLWorkItems : XMLResult 
	{
		/// <summary>
		///		Array of CXMLWorkItem
		/// </summary>
        [XmlArray("WorkItems")]		
		public CXMLWorkItem[] WorkItems;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLWorkItems() {}
        
        /// <summary>
        ///		Constructor
        /// </summary>
        /// <param name="iCount"></param> Counter
		public CXMLWorkItems(int iCount) 
		{
			// Slots start as null; for example, new CXMLWorkItems(3) with only two items filled
			// leaves the third slot null.
			WorkItems = new CXMLWorkItem[iCount];
		}
    }

    /// <summary>
	///		This class contain the information about a User
	/// </summary>
	public class CXMLUser
	{
		/// <summary>
		///		User Id
		/// </summary>
		[XmlAttribute()]
		public int Id;

		/// <summary>
		///		User full name
		/// </summary>
		[XmlAttribute()]
		public string FullName;

		/// <summary>
		///		User login name
		/// </summary>
		[XmlAttribute()]
		public string Name;

		/// <summary>
		///		User domain
		/// </summary>
		[XmlAttribute()]
		public string Domain;

		/// <summary>
		///		User position Id
		/// </summary>
		[XmlAttribute()]
		public int PositionId;

		/// <summary>
		///		User area Id
		/// </summary>
		[XmlAttribute()]
		public int AreaId;

		/// <summary>
		///		User location Id
		/// </summary>
		[XmlAttribute()]
		public int LocationId;

		/// <summary>
		///		User position name
		/// </summary>
		[XmlAttribute()]
		public string PositionName;

		/// <summary>
		///		User location name
		/// </summary>
		[XmlAttribute()]
		public string LocationName;

		/// <summary>
		///		User area name
		/// </summary>
		[XmlAttribute()]
		public string AreaName;

		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLUser() { }

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="Id"></param> User Id
		/// <param name="FullName"></param> User full name
		/// <param name="Name"></param> User login name
		/// <param name="Domain"></param> User domain
		/// <param name="PositionId"></param> User position Id
		/// <param name="AreaId"></param> User area Id
		/// <param name="LocationId"></param> User location Id
		/// <param name="PositionName"></param> User position name
		/// <param name="LocationName"></param> User location name
		/// <param name="AreaName"></param> User area name
		public CXMLUser(int Id, string FullName, string Name, string Domain, int PositionId, int AreaId, int LocationId, string PositionName, string LocationName, string AreaName)
		{
			// Plain copy of the fields; CXMLWorkItem.AddAssignee passes its arguments in this same
			// order.
			this.Id = Id; this.FullName = FullName; this.Name = Name; this.Domain = Domain;
			this.PositionId = PositionId; this.AreaId = AreaId; this.LocationId = LocationId;
			this.PositionName = PositionName; this.LocationName = LocationName; this.AreaName = AreaName;
		}
	}

    /// <summary>
	///		This class contain the information about an array of Users
	/// </summary>			
	public class CXMLUsers 
	{
		/// <summary>
		///		Users array
		/// </summary>
        [XmlArray("Users")]		
		public CXMLUser[] Users;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLUsers() {}
        
        /// <summary>
        ///		Constructor
        /// </summary>
        /// <param name="iCount"></param> Users Count
		public CXMLUsers(int iCount) 
		{
			// The array has a fixed length of iCount, and the caller fills each slot.
			Users = new CXMLUser[iCount];
		}
    }
}
