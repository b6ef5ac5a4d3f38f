using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace PrireNor.WFES.Query
{
	/// <summary>
	/// 	Point
	/// </summary>
	public class CXMLPoint
    {
        /// <summary>
        /// 	X Point
        /// </summary>
        [XmlAttribute()] 
		public int XPos;
		
		/// <summary>
		///		Y Point
		/// </summary>
        [XmlAttribute()] 
		public int YPos;
        
        /// <summary>
		///	Constructor
		/// </summary>
        public CXMLPoint() { }
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="XPos">x point</param>
		/// <param name="YPos">y point</param>
        public CXMLPoint(int XPos, int YPos)
        {
            // Both values are written as XML attributes, so renaming either field changes the
            // serialized attribute name that clients read.
            this.XPos = XPos; this.YPos = YPos;
        }
    }
    
    /// <summary>
	/// 	ProceDef Info
	/// </summary>
    public class CXMLProcDefInfo : XMLResult 
    {
        /// <summary>
		/// 	Workflow Class Id
		/// </summary>
    	[XmlAttribute()]
		public int WorkflowClassId;
		
		/// <summary>
		///		Workflow class name
		/// </summary>
		[XmlAttribute()]
		public string WorkflowClassName;
		
		/// <summary>
		///		Workflow class Display name
		/// </summary>
		[XmlAttribute()]
		public string WorkflowClassDisplayName;
		
		/// <summary>
		///		Workflow class Description
		/// </summary>
		[XmlAttribute()]
		public string WorkflowClassDescription;
		
		/// <summary>
		///		Workflow class Help Text
		/// </summary>
		[XmlAttribute()]
		public string WorkflowClassHelpText;
		
		/// <summary>
		///		Workflow class Display order
		/// </summary>
		[XmlAttribute()]
		public int WorkflowClassDisplayOrder;
		
		/// <summary>
		///		Workflow class creation date
		/// </summary>
		[XmlAttribute()]
		public string WorkflowClassCreationDate;
		
		/// <summary>
		///		Workflow class global form id
		/// </summary>
		[XmlAttribute()]
		public int WorkflowClassGlobalFormId;
		
		/// <summary>
		///		Workflow class category id
		/// </summary>
		[XmlAttribute()]
		public int WorkflowClassCategoryId;
		
		/// <summary>
		///		Workflow class allocation principle
		/// </summary>
		[XmlAttribute()]
		public int WorkflowClassAllocPrinciple;
		
		/// <summary>
		///		Workflow class acces type
		/// </summary>
		[XmlAttribute()]
		public int WorkflowClassAccessType;
		
		/// <summary>
		///		Workflow id
		/// </summary>
		[XmlAttribute()]
		public int WorkflowId;
		
		/// <summary>
		///		Workflow version
		/// </summary>
		[XmlAttribute()]
		public string WorkflowVersion;
		
		/// <summary>
		///		Workflow creation date
		/// </summary>
		[XmlAttribute()]
		public string WorkflowCreationDate;
		
		/// <summary>
		///		Workflow estimated duration 
		/// </summary>
		[XmlAttribute()]
		public int WorkflowEstimatedDuration;

		/// <summary>
		///		Constructor
		/// </summary>
		public CXMLProcDefInfo() {}
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="WorkflowClassId"></param>
		/// <param name="WorkflowClassName"></param>
		/// <param name="WorkflowClassDisplayName"></param>
		/// <param name="WorkflowClassDescription"></param>
		/// <param name="WorkflowClassHelpText"></param>
		/// <param name="WorkflowClassDisplayOrder"></param>
		/// <param name="WorkflowClassCreationDate"></param>
		/// <param name="WorkflowClassGlobalFormId"></param>
		/// <param name="WorkflowClassCategoryId"></param>
		/// <param name="WorkflowClassAllocPrinciple"></param>
		/// <param name="WorkflowClassAccessType"></param>
		/// <param name="WorkflowId"></param>
		/// <param name="WorkflowVersion"></param>
		/// <param name="WorkflowCreationDate"></param>
		/// <param name="WorkflowEstimatedDuration"></param>
		public CXMLProcDefInfo(int WorkflowClassId, string WorkflowClassName, 
							   string WorkflowClassDisplayName, string WorkflowClassDescription,
							   string WorkflowClassHelpText, int WorkflowClassDisplayOrder, 
							   string WorkflowClassCreationDate, int WorkflowClassGlobalFormId, 
							   int WorkflowClassCategoryId, int WorkflowClassAllocPrinciple, 
							   int WorkflowClassAccessType, int WorkflowId, string WorkflowVersion,
							   string WorkflowCreationDate, int WorkflowEstimatedDuration)
        {
            // Plain field copy with no validation; the dates arrive already formatted as strings,
            // unlike the other result classes, which format a DateTime here.
            this.WorkflowClassId = WorkflowClassId;
        	this.WorkflowClassName = WorkflowClassName;
        	this.WorkflowClassDisplayName = WorkflowClassDisplayName;
        	this.WorkflowClassDescription = WorkflowClassDescription;
        	this.WorkflowClassHelpText = WorkflowClassHelpText;
        	this.WorkflowClassDisplayOrder = WorkflowClassDisplayOrder;
        	// The creation dates are stored as strings exactly as passed in, so their format is
        	// whatever the caller supplies.
        	this.WorkflowClassCreationDate = WorkflowClassCreationDate;
        	this.WorkflowClassGlobalFormId = WorkflowClassGlobalFormId;
        	this.WorkflowClassCategoryId = WorkflowClassCategoryId;
        	this.WorkflowClassAllocPrinciple = WorkflowClassAllocPrinciple;
        	this.WorkflowClassAccessType = WorkflowClassAccessType;
        	// WorkflowId and WorkflowVersion identify the concrete workflow, while the
        	// WorkflowClass fields describe the class it belongs to.
        	this.WorkflowId = WorkflowId;
        	this.WorkflowVersion = WorkflowVersion;
        	this.WorkflowCreationDate = WorkflowCreationDate;
        	// Every field is serialized as an XML attribute, so a null string field is omitted
        	// from the output rather than written empty.
        	this.WorkflowEstimatedDuration = WorkflowEstimatedDuration; 
        }
    }
}
