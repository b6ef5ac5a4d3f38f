/*
 * Defines the shapes that workflow phases, functional areas, tasks and transitions take when
 * System.Xml.Serialization writes them as XML. Each item type carries its data in public fields
 * marked as XML attributes. Each plural type wraps an array of items under a named element and
 * inherits an ErrorMsg attribute from XMLResult. A caller builds a wrapper with a count, fills the
 * slots by index, then serializes the wrapper. A transition can also hold a list of point nodes.
 */
using System.Xml.Serialization;

namespace PrireNor.WFES.Query
{
	/// <summary>
	/// Base for each collection wrapper here, so every serialized reply has room for an ErrorMsg
	/// attribute beside its items.
	/// </summary>
	public class XMLResult
    {
        /// <summary>
        /// Written as an attribute of the root element; when the value is null, the serializer
        /// leaves the attribute out.
        /// </summary>
        [XmlAttribute]
        public string ErrorMsg;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances when it reads
		/// XML back.
		/// </summary>
		public XMLResult()
		{
            
		}
    }

	//------------------------------------------------------------------------
	public class CXMLPhase
	{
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
        public int Type;

        [XmlAttribute]
        public int WorkflowId;

        [XmlAttribute]
        public int XPos;

		public CXMLPhase()
		{
			
		}

		/// <summary>
		/// Copies each argument into the field of the same name; "this." is needed because the
		/// parameters hide the fields.
		/// </summary>
		public CXMLPhase(int Id, string Name, string DisplayName, string Description, string HelpText, int Type, int WorkflowId, int XPos)
		{
			this.Id = Id;
			this.Name = Name;
			this.DisplayName = DisplayName;
			this.Description = Description;
			this.HelpText = HelpText;
			this.Type = Type;
			this.WorkflowId = WorkflowId;
			this.XPos = XPos;
		}
	}

	//------------------------------------------------------------------------
	public class CXMLPhases : XMLResult
	{
		/// <summary>
		/// XmlArray places the items inside a Phases element rather than repeating them directly
		/// under the root.
		/// </summary>
		[XmlArray("Phases")]
		public CXMLPhase[] Phases;

		public CXMLPhases() { }
		/// <summary>
		/// Allocates iCount slots that all start null; the caller fills them by index before
		/// serializing.
		/// </summary>
		public CXMLPhases(int iCount)
		{
			Phases = new CXMLPhase[iCount];
		}
	}
	
	//------------------------------------------------------------------------
	public class CXMLFunctionalArea
	{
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

		public CXMLFunctionalArea()
		{
			
		}

		public CXMLFunctionalArea(int Id, string Name, string DisplayName, string Description, int YPos)
		{
			this.Id = Id;
			this.Name = Name;
			this.DisplayName = DisplayName;
			this.Description = Description;
			this.YPos = YPos;
		}
	}

	//------------------------------------------------------------------------
	public class CXMLFunctionalAreas : XMLResult
	{
		[XmlArray("FunctionalAreas")]
		public CXMLFunctionalArea[] FunctionalAreas;

		public CXMLFunctionalAreas() { }
		/// <summary>
		/// Same pattern as CXMLPhases: iCount null slots under a FunctionalAreas element, filled by
		/// index afterwards.
		/// </summary>
		public CXMLFunctionalAreas(int iCount)
		{
			FunctionalAreas = new CXMLFunctionalArea[iCount];
		}
	}

	//------------------------------------------------------------------------
	public class CXMLTask
	{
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

		public CXMLTask()
		{
			
		}

		/// <summary>
		/// Arguments map one to one, in order, onto the fields; the last four parameters differ
		/// only in case from their fields.
		/// </summary>
		public CXMLTask(int Id, string Name, string DisplayName, string Description, string HelpText,
			int Duration, bool AllowReassign, int WorkflowId, int FormId, int PhaseId, int Type, 
			int FunctionalAreaId, int SubWorkflowClassId, int SubProcessType, bool SendNotification, 
			double Cost, int Priority, int WaitDelay, int XPos, int YPos, int Width, int Height,
            bool isTransactional, int subWorkflowId, string subProcessName, bool isThrow)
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
	}

	//------------------------------------------------------------------------
	public class CXMLTasks : XMLResult
	{
		[XmlArray("Tasks")]
		public CXMLTask[] Tasks;

		public CXMLTasks() { }
		/// <summary>
		/// Allocates iCount null task slots; a count of zero still produces an empty Tasks element
		/// once serialized.
		/// </summary>
		public CXMLTasks(int iCount)
		{
			Tasks = new CXMLTask[iCount];
		}
	}

	//------------------------------------------------------------------------
	public class CXMLTransition
	{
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
		/// Nodes stays null until AddNode is first called, so a transition built only by its
		/// constructor is serialized without a Nodes element.
		/// </summary>
		[XmlArray("Nodes")]
		public CXMLPoint[] Nodes;

		public CXMLTransition()	{}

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
		/// Stores a point at slot i and creates a ten-slot array on first use. Any i outside 0 to 9
		/// throws IndexOutOfRangeException, and slots never set stay null. For example, AddNode(0,
		/// 5, 5) then AddNode(2, 8, 8) leaves slot 1 and slots 3 to 9 empty.
		/// </summary>
		public void AddNode(int i, int XPos, int YPos)
		{
			if(Nodes == null) 
			{
				Nodes = new CXMLPoint[10];
			}

			// A second call with the same i overwrites the earlier point at that slot.
			Nodes[i] = new CXMLPoint(XPos, YPos);
		}
	}

	//------------------------------------------------------------------------
	public class CXMLTransitions : XMLResult
	{
		[XmlArray("Transitions")]
		public CXMLTransition[] Transitions;

		public CXMLTransitions() { }
		/// <summary>
		/// Allocates iCount null transition slots, filled by index before the wrapper is
		/// serialized.
		/// </summary>
		public CXMLTransitions(int iCount)
		{
			Transitions = new CXMLTransition[iCount];
		}
	}
}
