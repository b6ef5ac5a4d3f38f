using System;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

using Prirenor.Injection;

using Prirenor.DA;
using Prirenor.DataServices;

namespace PrireNor.Defs.WFES
{
    /// <summary>
    /// This class is responsible for storing data of Workflow Classes.
    /// </summary>
    [XmlRootAttribute("workflowClass")]
    public class CWorkflowClassVO : IDisposable
    {
        #region [Variables]

        /// <summary>
        /// The backing fields are protected so subclasses can set them without the virtual setters.
        /// </summary>
        protected int iWorkflowClassId;
        protected string sName;
        protected string sDisplayName;
        protected string sDescription;
        protected string sHelpText;
        protected string sHelpURL;
        protected int iDisplayOrder;
        protected DateTime dtCreationDate;
        protected Guid iGlobalFormId;
        protected EAllocationPrinciple allocationPrinciple;
        protected EProcessType processType;
        protected bool bDisplay;
        protected bool bUseParentRadicationNumber;
        /// <summary>
        /// Defaults to true, so a class read from XML without a workflowClassSupportsScopes element
        /// still supports scopes. The parameterless constructor keeps this default too.
        /// </summary>
        protected bool bSupportsScopes = true;
        protected bool disposed;
        protected ECaseAccessType caseAccessType;
        #endregion

        #region [Properties]

        /// <summary>
        /// Gets or sets a Workflow Class identifier
        /// </summary>
        [XmlElement("workflowClassId")]
        public virtual int WorkflowClassId
        {
            get { return iWorkflowClassId; }
            // Stored as given. Nothing here checks that the id is positive or unique.
            set { iWorkflowClassId = value; }
        }

        /// <summary>
        /// Gets or sets a Workflow Class Name
        /// </summary>
        [XmlElement("workflowClassName")]
        [StringLength(26)]
        public virtual string Name
        {
            get { return sName; }
            // The StringLength limit of 26 is metadata only. This setter stores longer values
            // unchanged, so the limit applies only where something validates the attributes.
            set { sName = value; }
        }

        /// <summary>
        /// Gets or sets a Display Name
        /// </summary>
        [XmlElement("workflowClassDisplayName")]
        [StringLength(40)]
        public virtual string DisplayName
        {
            get { return sDisplayName; }
            // The StringLength limit of 40 is not enforced by this setter.
            set { sDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets a Description
        /// </summary>
        [XmlElement("workflowClassDescription")]
        [StringLength(4000)]
        public virtual string Description
        {
            get { return sDescription; }
            // The StringLength limit of 4000 is not enforced by this setter.
            set { sDescription = value; }
        }

        /// <summary>
        /// Gets or sets a Help text
        /// </summary>
        [XmlElement("workflowClassHelpText")]
        [StringLength(100)]
        public string HelpText
        {
            get { return sHelpText; }
            // The StringLength limit of 100 is not enforced by this setter.
            set { sHelpText = value; }
        }

        /// <summary>
        /// Gets or sets a Help text URL
        /// </summary>
        [XmlElement("workflowClassHelpURL")]
        [StringLength(1000)]
        public string HelpURL
        {
            get { return sHelpURL; }
            // The StringLength limit of 1000 is not enforced by this setter.
            set { sHelpURL = value; }
        }

        /// <summary>
        /// Gets or sets a Display order
        /// </summary>
        [XmlElement("workflowClassDisplayOrder")]
        public virtual int DisplayOrder
        {
            get { return iDisplayOrder; }
            set { iDisplayOrder = value; }
        }

        /// <summary>
        /// Gets or set the Creation Date
        /// </summary>
        [XmlElement("workflowClassCreationDate")]
        public virtual DateTime CreationDate
        {
            get { return dtCreationDate; }
            // Left at DateTime.MinValue when no value is supplied.
            set { dtCreationDate = value; }
        }

        /// <summary>
        /// Gets or sets a Global form identifier
        /// </summary>
        [XmlElement("workflowClassGlobalForm")]
        public Guid GlobalFormId
        {
            get { return iGlobalFormId; }
            // Despite the i prefix this is a Guid. It is Guid.Empty when unset.
            set { iGlobalFormId = value; }
        }


        /// <summary>
        /// Gets or sets a Allocation principle identifier
        /// </summary>
        [XmlElement("workflowClassAllocationPrinciple")]
        public EAllocationPrinciple AllocationPrinciple
        {
            get { return allocationPrinciple; }
            // When unset this holds the enum's zero value.
            set { allocationPrinciple = value; }
        }

        /// <summary>
        /// Gets or sets a Process type identifier
        /// </summary>
        [XmlElement("workflowClassProcessType")]
        public EProcessType ProcessType
        {
            get { return processType; }
            // When unset this holds the enum's zero value.
            set { processType = value; }
        }

        /// <summary>
        /// Gets or sets a Display 
        /// </summary>
        [XmlElement("workflowClassDisplay")]
        public bool Display
        {
            get { return bDisplay; }
            set { bDisplay = value; }
        }

        /// <summary>
        /// Gets or sets a boolean determinig whether this class use parent rad number
        /// </summary>
        [XmlElement("workflowClassUseParentRadicationNumber")]
        public bool UseParentRadicationNumber
        {
            get { return bUseParentRadicationNumber; }
            set { bUseParentRadicationNumber = value; }
        }

        /// <summary>
        /// Gets or sets a boolean determinig whether this class supports scopes
        /// </summary>
        [XmlElement("workflowClassSupportsScopes")]
        public bool SupportsScopes
        {
            get { return bSupportsScopes; }
            // Setting false is the only way to turn off the true default.
            set { bSupportsScopes = value; }
        }

        /// <summary>
        /// Gets or sets the access type of a case
        /// </summary>
        [XmlElement("caseAccessType")]
        public virtual ECaseAccessType CaseAccessType
        {
            get { return caseAccessType; }
            // When unset this holds the enum's zero value.
            set { caseAccessType = value; }
        }

        /// <summary>
        /// Gets or sets the guid of a workflow class
        /// </summary>
        [XmlElement("guidWfClass")]
        public Guid Guid { get; set; }
        
        #endregion

        #region [Constructors]

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        public CWorkflowClassVO()
        {
        }

        /// <summary>
        /// Constructor for CWorkflowClassVO.
        /// </summary>
        /// <param name="iWorkflowClassId">Workflow Class identifier</param>
        /// <param name="guidWfClass">Workflow Class guid</param>
        /// <param name="sName">Workflow Class Name</param> 
        /// <param name="sDisplayName">Display Name</param>
        /// <param name="sDescription">Description</param>
        /// <param name="sHelpText">Help text</param>
        /// <param name="iDisplayOrder">Display order</param>
        /// <param name="dtCreationDate">Creation date</param>
        /// <param name="iGlobalFormId">Global form identifier</param>
        /// <param name="allocationPrinciple">Allocation principal identifier</param>
        /// <param name="processType">Process type identifier</param>
        /// <param name="bDisplay">Display </param>
        /// <param name="bUseParentRadicationNumber">boolean determinig whether this class use parent rad number</param>
        /// <param name="bSupportsScopes">boolean determinig whether this class supports scopes</param>
        /// <param name="sHelpURL">Help text URL</param>
        /// <param name="caseAccessType">Access type of a case</param>
        public CWorkflowClassVO(int iWorkflowClassId, Guid guidWfClass, string sName, string sDisplayName, string sDescription, string sHelpText, int iDisplayOrder, DateTime dtCreationDate,
            Guid iGlobalFormId, EAllocationPrinciple allocationPrinciple, EProcessType processType, bool bDisplay, bool bUseParentRadicationNumber, bool bSupportsScopes, string sHelpURL, ECaseAccessType caseAccessType)
        {
            // Every field is copied as given, with no validation or length checks. Guid goes
            // through the auto-property because it has no backing field of its own.
            this.iWorkflowClassId = iWorkflowClassId;
            this.Guid = guidWfClass;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            this.sHelpText = sHelpText;
            this.iDisplayOrder = iDisplayOrder;
            this.dtCreationDate = dtCreationDate;
            this.iGlobalFormId = iGlobalFormId;
            this.allocationPrinciple = allocationPrinciple;
            this.processType = processType;
            this.bDisplay = bDisplay;
            this.bUseParentRadicationNumber = bUseParentRadicationNumber;
            // The argument always overrides the true default in this constructor.
            this.bSupportsScopes = bSupportsScopes;
            // The URL parameter comes last, after the boolean flags, even though the URL field
            // sits next to HelpText. Keep the argument order in mind at call sites.
            this.sHelpURL = sHelpURL;
            this.caseAccessType = caseAccessType;
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dipose method
        /// </summary>
        public virtual void Dispose()
        {
            // The flag makes repeated calls harmless. The object holds no unmanaged resources, so
            // disposing only marks it and stops the finalizer from running.
            if (!disposed)
            {
                disposed = true;
                // After an explicit Dispose the finalizer is skipped, so the object is collected
                // without the finalization pass.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CWorkflowClassVO()
        {
            // Runs only when Dispose was never called. It just sets the flag.
            Dispose();
        }

        #endregion
    }
}
