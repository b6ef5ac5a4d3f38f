using System;
using System.Xml.Serialization;

namespace PrireNor.Web.Services.Model
{
	/// <summary>
	/// Represents one trail entry of an id case.
	/// </summary>
	public class CXMLTrailEntry 
	{
		#region Properties
		/// <summary>
		/// Id and work item ids are long while case, task and user ids are int; keep these widths
		/// when mapping from storage.
		/// </summary>
		[XmlAttribute]
		public long Id;
		[XmlAttribute]
		public int CaseId;
		[XmlAttribute]
		public int TransitionId;
		[XmlAttribute]
		public int UserId;
		/// <summary>
		/// Stored as a string so every client receives the same date format, produced by
		/// WSDateUtils.
		/// </summary>
		[XmlAttribute]
		public string EntryDate;
		[XmlAttribute]
		public int TaskFromId;
		[XmlAttribute]
		public int TaskToId;
		[XmlAttribute]
		public long WorkItemFromId;
		[XmlAttribute]
		public long WorkItemToId;
		[XmlAttribute]
		public string UserFullName;
		[XmlAttribute]
		public string UserName;
		[XmlAttribute]
		public string UserDomain;
		[XmlAttribute]
		public int UserPositionId;
		[XmlAttribute]
		public int UserAreaId;
		[XmlAttribute]
		public int UserLocationId;
		[XmlAttribute]
		public string UserPositionName;
		[XmlAttribute]
		public string UserLocationName;
		[XmlAttribute]
		public string UserAreaName;
		[XmlAttribute]
		public int WorkflowId;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public CXMLTrailEntry()
		{
		}

		/// <summary>
		/// constructor with params (needed for Web services)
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
		public CXMLTrailEntry(long Id, int CaseId, int TransitionId, int UserId, DateTime EntryDate, int TaskFromId, 
			int TaskToId, long WorkItemFromId, long WorkItemToId, string UserFullName, string UserName, string UserDomain, 
			int UserPositionId, int UserAreaId, int UserLocationId, string UserPositionName, string UserLocationName, 
			string UserAreaName, int workflowId)
		{
			this.Id = Id;
			this.CaseId = CaseId;
			this.TransitionId = TransitionId;
			this.UserId = UserId;
			// The DateTime is formatted once here; the raw value is not kept, so later changes to
			// the format need this constructor.
			this.EntryDate = WSDateUtils.GetStdStringFromDate(EntryDate);
			this.TaskFromId = TaskFromId;
			this.TaskToId = TaskToId;
			this.WorkItemFromId = WorkItemFromId;
			this.WorkItemToId = WorkItemToId;
			this.UserFullName = UserFullName;
			this.UserName = UserName;
			this.UserDomain = UserDomain;
			this.UserPositionId = UserPositionId;
			this.UserAreaId = UserAreaId;
			this.UserLocationId = UserLocationId;
			this.UserPositionName = UserPositionName;
			this.UserLocationName = UserLocationName;
			this.UserAreaName = UserAreaName;
			// The workflowId parameter is not in the XML doc list above but is required and is the
			// last argument.
			this.WorkflowId = workflowId;
		}
		#endregion
	}

	/// <summary>
	/// Collection of CXMLTrailEntry
	/// </summary>
	public class CXMLTrailEntries : XMLResult 
	{
		#region Properties
		/// <summary>
		/// A null array omits the TrailEntries element, while an allocated one emits it even when
		/// every slot is null.
		/// </summary>
		[XmlArray("TrailEntries")]
		public CXMLTrailEntry[] TrailEntries;
		#endregion

		#region Constructors
		public CXMLTrailEntries() 
		{
		}

		/// <summary>
		/// Slots start as null and the caller fills each index before serializing.
		/// </summary>
		public CXMLTrailEntries(int iCount) 
		{
			TrailEntries = new CXMLTrailEntry[iCount];
		}
		#endregion
	}
}
