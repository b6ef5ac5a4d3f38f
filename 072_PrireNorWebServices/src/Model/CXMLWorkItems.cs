using System;
using System.Xml.Serialization;

namespace PrireNor.Web.Services.Model
{
	/// <summary>
	/// Represents Work Item (WIs) of a case
	/// </summary>
	public class CXMLWorkItem 
	{
		#region Properties
		[XmlAttribute]
		public long Id;
		[XmlAttribute]
		public int CaseId;
		[XmlAttribute]
		public int TaskId;
		[XmlAttribute]
		public int StateId;
		/// <summary>
		/// Both dates are pre-formatted strings so clients parse one standard format.
		/// </summary>
		[XmlAttribute]
		public string EntryDate;
		[XmlAttribute]
		public int Duration;
		[XmlAttribute]
		public string EstimatedSolutionDate;
		[XmlAttribute]
		public long ParentWorkItemId;
		/// <summary>
		/// Null until AddAssignee is called; a work item without assignees serializes with no
		/// Assignees element.
		/// </summary>
		[XmlArray("Assignees")]
		public CXMLUser[] Assignees;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public CXMLWorkItem()
		{
		}

		/// <summary>
		/// constructor with params (needed for Web services).
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="CaseId"></param>
		/// <param name="TaskId"></param>
		/// <param name="StateId"></param>
		/// <param name="EntryDate"></param>
		/// <param name="Duration"></param>
		/// <param name="EstimatedSolutionDate"></param>
		public CXMLWorkItem(long Id, int CaseId, int TaskId, int StateId, DateTime EntryDate, int Duration, DateTime EstimatedSolutionDate, long idParentWorkItem)
		{
			this.Id = Id;
			this.CaseId = CaseId;
			this.TaskId = TaskId;
			this.StateId = StateId;
			this.EntryDate = WSDateUtils.GetStdStringFromDate(EntryDate);
			this.Duration = Duration;
			// EstimatedSolutionDate is a non-nullable DateTime, so a missing date arrives here as
			// whatever value the caller passes, often DateTime.MinValue.
			this.EstimatedSolutionDate = WSDateUtils.GetStdStringFromDate(EstimatedSolutionDate);
			this.ParentWorkItemId = idParentWorkItem;
		}

		/// <summary>
		/// add assignee
		/// </summary>
		/// <param name="i"></param>
		/// <param name="UserId"></param>
		/// <param name="UserFullName"></param>
		/// <param name="UserName"></param>
		/// <param name="UserDomain"></param>
		/// <param name="UserPositionId"></param>
		/// <param name="UserAreaId"></param>
		/// <param name="UserLocationId"></param>
		/// <param name="UserPositionName"></param>
		/// <param name="UserLocationName"></param>
		/// <param name="UserAreaName"></param>
		public void AddAssignee(int i, int UserId, string UserFullName, string UserName, string UserDomain, 
			int UserPositionId, int UserAreaId, int UserLocationId, string UserPositionName, string UserLocationName, string UserAreaName)
		{
			// Allocated lazily on first use with a fixed capacity of 10.
			if (Assignees == null) 
			{
				// An index above 9 throws IndexOutOfRangeException; unused slots stay null and are
				// skipped when serialized.
				Assignees = new CXMLUser[10];
			}
			// Reusing an index replaces the earlier assignee.
			Assignees[i] = new CXMLUser(UserId, UserFullName, UserName, UserDomain,
				UserPositionId, UserAreaId, UserLocationId, UserPositionName, UserLocationName, UserAreaName);
		}
		#endregion
	}

	/// <summary>
	/// Collection of CXMLWorkItem
	/// </summary>
	public class CXMLWorkItems : XMLResult 
	{
		#region Properties
		[XmlArray("WorkItems")]
		public CXMLWorkItem[] WorkItems;
		#endregion

		#region Constructors
		public CXMLWorkItems() 
		{
		}

		/// <summary>
		/// Slots start as null; each must be filled before the result is sent.
		/// </summary>
		public CXMLWorkItems(int iCount) 
		{
			WorkItems = new CXMLWorkItem[iCount];
		}
		#endregion
	}

	/// <summary>
	/// User data
	/// </summary>
	public class CXMLUser 
	{
		#region Properties
		[XmlAttribute]
		public int Id;
		[XmlAttribute]
		public string FullName;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string Domain;
		[XmlAttribute]
		public int PositionId;
		[XmlAttribute]
		public int AreaId;
		[XmlAttribute]
		public int LocationId;
		[XmlAttribute]
		public string PositionName;
		[XmlAttribute]
		public string LocationName;
		[XmlAttribute]
		public string AreaName;
		#endregion

		#region Constructors	
		/// <summary>
		/// Default constructor
		/// </summary>
		public CXMLUser()
		{
		}

		/// <summary>
		/// Constructor with login Info (needed for Web Services)
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="FullName"></param>
		/// <param name="Name"></param>
		/// <param name="Domain"></param>
		/// <param name="PositionId"></param>
		/// <param name="AreaId"></param>
		/// <param name="LocationId"></param>
		/// <param name="PositionName"></param>
		/// <param name="LocationName"></param>
		/// <param name="AreaName"></param>
		public CXMLUser(int Id, string FullName, string Name, string Domain, int PositionId, int AreaId, int LocationId,
			string PositionName, string LocationName, string AreaName)
		{
			this.Id = Id;
			this.FullName = FullName;
			this.Name = Name;
			this.Domain = Domain;
			this.PositionId = PositionId;
			this.AreaId = AreaId;
			this.LocationId = LocationId;
			this.PositionName = PositionName;
			this.LocationName = LocationName;
			this.AreaName = AreaName;
		}
		#endregion
	}
}
