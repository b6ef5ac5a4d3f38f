/*
 * Carries one process's summary data as XML attributes on a result type derived from XMLResult,
 * and wraps a set of such records in CXMLProcessesInfo under a "ProcessesInfo" array element. The
 * parameterized constructor copies each argument into the field of the same name. The one
 * exception is the creation date, which is turned into a string before it is stored. XmlSerializer
 * requires a public parameterless constructor, which the empty constructors provide. A collection
 * built with a count holds only empty slots until the caller fills each one by index.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.Web.Services.Model
{
	public class CXMLProcessInfo : XMLResult 
	{
		#region Properties
		[XmlAttribute]
		public int      Id;
        [XmlAttribute]
		public string   RadNumber;
		[XmlAttribute]
		public int      ParentProcessId;
		[XmlAttribute]
		public int      ParentTaskId;
		[XmlAttribute]
		public string   ParentTaskName;
		[XmlAttribute]
		public int      WorkflowId;
		[XmlAttribute]
		public int      WfClassId;
		[XmlAttribute]
        public int      IdCaseState;
		[XmlAttribute]
		public string   WfClassDisplayName;		
		[XmlAttribute]
		public string   CreatorUserName;
		[XmlAttribute]
		public string   CreatorFullName;
        [XmlAttribute]
        public string CreationDate;
		
		#endregion

		#region Constructors
		public CXMLProcessInfo()
		{
		}

        public CXMLProcessInfo(int Id, int IdCaseState, string RadNumber, int ParentProcessId, int ParentTaskId, string ParentTaskName, 
            int WfClassId, int WorkflowId, string WfClassDisplayName, string CreatorUserName, string CreatorFullName, DateTime CreationDate)
		{
            this.Id                     =   Id;
            this.IdCaseState            =   IdCaseState;
            this.RadNumber              =   RadNumber;
            this.ParentProcessId        =   ParentProcessId;
            this.ParentTaskId           =   ParentTaskId;
            this.ParentTaskName         =   ParentTaskName;
            this.WfClassId              =   WfClassId;
            this.WorkflowId             =   WorkflowId;
            this.WfClassDisplayName     =   WfClassDisplayName;
            this.CreatorUserName        =   CreatorUserName;
            this.CreatorFullName        =   CreatorFullName;
            // CreationDate is kept as the string returned by WSDateUtils.GetStdStringFromDate
            // rather than as a DateTime, so the serialized attribute carries whatever format that
            // helper produces.
            this.CreationDate           =   WSDateUtils.GetStdStringFromDate(CreationDate);
		}
		#endregion
	}

	/// <summary>
	/// Collection of CXMLProcessInfo
	/// </summary>
	public class CXMLProcessesInfo : XMLResult 
	{
		#region Properties
		[XmlArray("ProcessesInfo")]
		public CXMLProcessInfo[] ProcessesInfo;
		#endregion

		#region Constructors
		public CXMLProcessesInfo() 
		{
		}

		public CXMLProcessesInfo(int iCount) 
		{
			// Every slot starts as null and must be assigned by the caller; a negative count makes
			// the array allocation throw OverflowException.
			ProcessesInfo = new CXMLProcessInfo[iCount];
		}
		#endregion
	}
}
