/*
 * Defines serializable shapes for a workflow definition: phases, functional areas, tasks,
 * transitions with their bend points, and a summary of a workflow class with its workflow. Each
 * collection type derives from XMLResult and holds one array under a named XmlArray element. Its
 * count constructor allocates null slots, which the caller fills by index. Item types expose
 * public fields marked XmlAttribute, so each value is written as an attribute of its element, and
 * their parameterized constructors only copy arguments into fields. CXMLTransition.AddNode creates
 * its node array on first use and stores each point at a caller-given position.
 */
using System;
using System.Xml.Serialization;
namespace PrireNor.Web.Services.Model
{
	/// <summary> Phases </summary>
	public class CXMLPhases : XMLResult 
	{
		#region Properties

		/// <summary>
		/// Stays null after the parameterless constructor; the XmlArray attribute fixes the element
		/// name to "Phases".
		/// </summary>
		[XmlArray("Phases")]
		public CXMLPhase[] Phases;

		#endregion

		#region Constructors

		public CXMLPhases() 
		{
		}

		/// <summary>
		/// The array length equals iCount, and every entry is null until the caller assigns it.
		/// </summary>
		public CXMLPhases(int iCount) 
		{
			Phases = new CXMLPhase[iCount];
		}

		#endregion

	}

	/// <summary> FunctionalArea </summary>
	public class CXMLFunctionalArea
	{		
		#region Properties

		[XmlAttribute]
		public int Id;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string DisplayName;
		[XmlAttribute]
		public string Description;
		[XmlAttribute]
		public int YPos;

		#endregion
		
		#region Constructors

		public CXMLFunctionalArea() 
		{
		}

		/// <summary>
		/// Copies each argument as given; no value, including YPos, is range-checked.
		/// </summary>
		public CXMLFunctionalArea(int Id, string Name, string DisplayName, string Description, int YPos) 
		{
			this.Id = Id;
			this.Name = Name;
			this.DisplayName = DisplayName;
			this.Description = Description;
			this.YPos = YPos;
		}

		#endregion

	}

	/// <summary> FunctionalAreas </summary>
	public class CXMLFunctionalAreas : XMLResult 
	{
		#region Properties

		[XmlArray("FunctionalAreas")]
		public CXMLFunctionalArea[] FunctionalAreas;

		#endregion

		#region Constructors

		public CXMLFunctionalAreas() 
		{
		}

		public CXMLFunctionalAreas(int iCount) 
		{
			// Entries start as null and are filled by index by the code that builds the result.
			FunctionalAreas = new CXMLFunctionalArea[iCount];
		}

		#endregion

	}

	/// <summary> Task </summary>
	public class CXMLTask  
	{
		#region Properties

		[XmlAttribute]
		public int Id;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string DisplayName;
		[XmlAttribute]
		public string Description;
		[XmlAttribute]
		public string HelpText;
		[XmlAttribute]
		public int Duration;
		[XmlAttribute]
		public bool AllowReassign;
		[XmlAttribute]
		public int WorkflowId;
		[XmlAttribute]
		public int FormId;
		[XmlAttribute]
		public int PhaseId;
		[XmlAttribute]
		public int Type;
		[XmlAttribute]
		public int FunctionalAreaId;
		[XmlAttribute]
		public int SubWorkflowClassId;
		[XmlAttribute]
		public int SubProcessType;
		[XmlAttribute]
		public bool SendNotification;
		[XmlAttribute]
		public double Cost;
		[XmlAttribute]
		public int Priority;
		[XmlAttribute]
		public int WaitDelay;
		[XmlAttribute]
		public int XPos;
		[XmlAttribute]
		public int YPos;
		[XmlAttribute]
		public int Width;
		[XmlAttribute]
		public int Height;
        [XmlAttribute]
        public bool IsTransactional;
        [XmlAttribute]
        public int SubWorkflowId;
        [XmlAttribute]
        public string SubProcessName;
        [XmlAttribute]
        public bool IsThrow;
		#endregion
		
		#region Constructors

		public CXMLTask() 
		{
		}

		/// <summary>
		/// Many parameters in a row share a type, such as the four ints XPos, YPos, Width and
		/// Height, or FunctionalAreaId, SubWorkflowClassId and SubProcessType. Swapping two of them
		/// still compiles and silently stores the values in the wrong fields, so callers must keep
		/// this exact order.
		/// </summary>
		public CXMLTask(int Id, string Name, string DisplayName, string Description, string HelpText, int Duration, 
			bool AllowReassign, int WorkflowId, int FormId, int PhaseId, int Type, int FunctionalAreaId, 
			int SubWorkflowClassId, int SubProcessType, bool SendNotification, double Cost, 
			int Priority, int WaitDelay, int XPos, int YPos, int Width, int Height,
            bool isTransactional, int  subWorkflowId, string subProcessName, bool isThrow)
		{
			this.Id = Id;
			this.Name = Name;
			this.DisplayName = DisplayName;
			this.Description = Description;
			this.HelpText = HelpText;
			this.Duration = Duration;
			this.AllowReassign = AllowReassign;
			this.WorkflowId = WorkflowId;
			this.FormId = FormId;
			this.PhaseId = PhaseId;
			// Type and SubProcessType are stored as plain ints; no mapping to named values is
			// applied here.
			this.Type = Type;
			this.FunctionalAreaId = FunctionalAreaId;
			this.SubWorkflowClassId = SubWorkflowClassId;
			this.SubProcessType = SubProcessType;
			this.SendNotification = SendNotification;
			this.Cost = Cost;
			this.Priority = Priority;
			this.WaitDelay = WaitDelay;
			this.XPos = XPos;
			this.YPos = YPos;
			this.Width = Width;
			this.Height = Height;
            this.IsTransactional = isTransactional;
            this.SubWorkflowId = subWorkflowId;
            this.SubProcessName = subProcessName;
            this.IsThrow = isThrow;
		}
		#endregion
	}

	/// <summary> Tasks </summary>
	public class CXMLTasks : XMLResult 
	{
		#region Properties

		[XmlArray("Tasks")]
		public CXMLTask[] Tasks;

		#endregion

		#region Constructors

		public CXMLTasks() 
		{
		}

		public CXMLTasks(int iCount) 
		{
			// As with the other collections, iCount fixes the length and the slots start null.
			Tasks = new CXMLTask[iCount];
		}

		#endregion

	}

	/// <summary> Transition </summary>
	public class CXMLTransition 
	{
		#region Properties
		[XmlAttribute]
		public int Id;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string DisplayName;
		[XmlAttribute]
		public string Description;
		[XmlAttribute]
		public int TaskFromId;
		[XmlAttribute]
		public int TaskToId;
		[XmlAttribute]
		public int WorkflowId;
		[XmlAttribute]
		public int XPos;
		[XmlAttribute]
		public int YPos;
		[XmlAttribute]
		public int TransitionType;

		/// <summary>
		/// Remains null until AddNode is first called, so a transition without nodes has no array
		/// allocated.
		/// </summary>
		[XmlArray("Nodes")]
		public CXMLPoint[] Nodes;
		#endregion
		
		#region Constructors
		public CXMLTransition() 
		{
		}

		/// <summary>
		/// The Nodes array is not set here; bend points are added afterwards through AddNode.
		/// </summary>
		public CXMLTransition(int Id, string Name, string DisplayName, string Description, int TaskFromId, 
			int TaskToId, int WorkflowId, int XPos, int YPos, int TransitionType)
		{
			this.Id = Id;
			this.Name = Name;
			this.DisplayName = DisplayName;
			this.Description = Description;
			this.TaskFromId = TaskFromId;
			this.TaskToId = TaskToId;
			this.WorkflowId = WorkflowId;
			this.XPos = XPos;
			this.YPos = YPos;
			this.TransitionType = TransitionType;
		}

		/// <summary>
		/// add Node
		/// </summary>
		/// <param name="i"></param>
		/// <param name="XPos"></param>
		/// <param name="YPos"></param>
		public void AddNode(int i, int XPos, int YPos)
		{
			// The first call allocates exactly 10 slots, and later calls never grow the array.
			// Valid indexes are therefore 0 to 9, and any other index throws
			// IndexOutOfRangeException. For example, AddNode(0, 5, 7) on a new transition gives
			// Nodes a length of 10, with Nodes[0] at (5, 7) and Nodes[1] through Nodes[9] still
			// null.
			if (Nodes == null)
			{
				Nodes = new CXMLPoint[10];
			}
			// Assigning an index that is already filled replaces the earlier point instead of
			// adding a new one.
			Nodes[i] = new CXMLPoint(XPos, YPos);
		}
		#endregion
	}

	/// <summary> Transitions </summary>
	public class CXMLTransitions : XMLResult 
	{
		#region Properties
		[XmlArray("Transitions")]
		public CXMLTransition[] Transitions;
		#endregion

		#region Constructors

		public CXMLTransitions() 
		{
		}

		public CXMLTransitions(int iCount) 
		{
			Transitions = new CXMLTransition[iCount];
		}
		#endregion
	}

	/// <summary> Point </summary>
	public class CXMLPoint 
	{
		#region Properties
		[XmlAttribute]
		public int XPos;
		[XmlAttribute]
		public int YPos;
		#endregion
		
		#region Constructors
		public CXMLPoint() 
		{
		}

		/// <summary>
		/// Stores a single coordinate pair; it is used as a bend point of a transition.
		/// </summary>
		public CXMLPoint(int XPos, int YPos) 
		{
			this.XPos = XPos;
			this.YPos = YPos;
		}
		#endregion
	}

	/// <summary>
	/// WorkflowClass and workflow data for a given workflow class id.
	/// </summary>
	public class CXMLProcDefInfo : XMLResult
	{
		#region Properties
		/// <summary>
		/// Combines the fields of a workflow class with those of one workflow in a single flat
		/// element, all written as attributes.
		/// </summary>
		[XmlAttribute]
		public int WorkflowClassId;
		[XmlAttribute]
		public string WorkflowClassName;
		[XmlAttribute]
		public string WorkflowClassDisplayName;
		[XmlAttribute]
		public string WorkflowClassDescription;
		[XmlAttribute]
		public string WorkflowClassHelpText;
		[XmlAttribute]
		public int WorkflowClassDisplayOrder;
		[XmlAttribute]
		public string WorkflowClassCreationDate;
		[XmlAttribute]
		public int WorkflowClassGlobalFormId;
		[XmlAttribute]
		public int WorkflowClassCategoryId;
		[XmlAttribute]
		public int WorkflowClassAllocPrinciple;
		[XmlAttribute]
		public int WorkflowClassAccessType;
		[XmlAttribute]
		public int WorkflowId;
		[XmlAttribute]
		public string WorkflowVersion;
		[XmlAttribute]
		public string WorkflowCreationDate;
		[XmlAttribute]
		public int WorkflowEstimatedDuration;
		#endregion

		#region Constructors
		public CXMLProcDefInfo() 
		{
		}

		/// <summary>
		/// Unlike the DateTime parameters in the other model types, both creation dates arrive
		/// already as strings.
		/// </summary>
		public CXMLProcDefInfo(int WorkflowClassId, string WorkflowClassName, string WorkflowClassDisplayName, string WorkflowClassDescription, string WorkflowClassHelpText, 
			int WorkflowClassDisplayOrder, string WorkflowClassCreationDate, int WorkflowClassGlobalFormId, int WorkflowClassCategoryId, 
			int WorkflowClassAllocPrinciple, int WorkflowClassAccessType, int WorkflowId, string WorkflowVersion,
			string WorkflowCreationDate, int WorkflowEstimatedDuration)
		{
			this.WorkflowClassId = WorkflowClassId;
			this.WorkflowClassName = WorkflowClassName;
			this.WorkflowClassDisplayName = WorkflowClassDisplayName;
			this.WorkflowClassDescription = WorkflowClassDescription;
			this.WorkflowClassHelpText = WorkflowClassHelpText;
			this.WorkflowClassDisplayOrder = WorkflowClassDisplayOrder;
			// Stored unchanged, without passing through WSDateUtils, so the format is whatever the
			// caller supplied.
			this.WorkflowClassCreationDate = WorkflowClassCreationDate;
			this.WorkflowClassGlobalFormId = WorkflowClassGlobalFormId;
			this.WorkflowClassCategoryId = WorkflowClassCategoryId;
			this.WorkflowClassAllocPrinciple = WorkflowClassAllocPrinciple;
			this.WorkflowClassAccessType = WorkflowClassAccessType;
			this.WorkflowId = WorkflowId;
			this.WorkflowVersion = WorkflowVersion;
			this.WorkflowCreationDate = WorkflowCreationDate;
			this.WorkflowEstimatedDuration = WorkflowEstimatedDuration;
		}
		#endregion
	}
}
