/*
 * Maps one VWBA_WFCLASS row onto a LINQ to SQL entity that groups workflows under a Category and
 * carries settings they share. Scalar columns hold naming, help and display data, plus allocation
 * and access choices. The Category association follows IdCategory, while Workflows and
 * Configuration collect child rows whose IdWorkflowClass matches this Id. Key and navigation
 * properties are independent fields, so setting one does not update the other.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  /// <summary>
  /// Defines entity mapping for Workflow Class [VWBA_WFCLASS]
  /// </summary>
  [Table(Name = "VWBA_WFCLASS")]
  public class WorkflowClass
  {
    #region Members

    private int _id;
    private string _name;
    private string _displayName;
    private string _description;
    private string _helpText;
    private int? _displayOrder;
    /// <summary>
    /// Non-nullable, so an unset CreationDate is DateTime.MinValue rather than null.
    /// </summary>
    private DateTime _creationDate;
    private int _idCategory;
    private AllocationPrinciple _allocationPrinciple;
    private WorkflowAccessType _workflowAccessType;
    /// <summary>
    /// Display is a plain bool that defaults to false, whereas UseParentRadNumber is a bool? and
    /// can also be null, a third state that callers must handle.
    /// </summary>
    private bool _display;
    /// <summary>
    /// GuidCustomizedResult is an optional Guid? with no initializer, unlike _guid, which every new
    /// instance receives from Guid.NewGuid().
    /// </summary>
    private Guid? _guidCustomizedResult;
    private bool? _useParentRadNumber;
    private MetadataState _deploymentState;
    private string _helpUrl;

    private Category _category;
    /// <summary>
    /// Both child lists are null until they are assigned or loaded.
    /// </summary>
    private List<Workflow> _workflows;
    private List<WorkflowConfiguration> _configuration;
    private Guid _guid = Guid.NewGuid();

    #endregion Members

    #region Properties

    [Column(Name = "idWfClass", IsPrimaryKey = true, IsDbGenerated = true)]
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    [Column(Name = "wfClsName", CanBeNull = false)]
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    [Column(Name = "wfClsDisplayName")]
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    [Column(Name = "wfClsDescription")]
    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    [Column(Name = "wfClsHelpText")]
    public string HelpText
    {
      get { return _helpText; }
      set { _helpText = value; }
    }

    [Column(Name = "wfClsDisplayOrder")]
    public int? DisplayOrder
    {
      get { return _displayOrder; }
      set { _displayOrder = value; }
    }

    [Column(Name = "wfClsCreationDate")]
    public DateTime CreationDate
    {
      get { return _creationDate; }
      set { _creationDate = value; }
    }

    [Column(Name = "guidWFClass")]
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }


    [Column(Name = "idCategory")]
    public int IdCategory
    {
      get { return _idCategory; }
      set { _idCategory = value; }
    }

    [Column(Name = "idAllocPrinciple")]
    public AllocationPrinciple AllocationPrinciple
    {
      get { return _allocationPrinciple; }
      set { _allocationPrinciple = value; }
    }

    [Column(Name = "idwfAccessType")]
    public WorkflowAccessType WorkflowAccessType
    {
      get { return _workflowAccessType; }
      set { _workflowAccessType = value; }
    }

    [Column(Name = "display")]
    public bool Display
    {
      get { return _display; }
      set { _display = value; }
    }

    [Column(Name = "guidCustomizedResult")]
    public Guid? GuidCustomizedResult
    {
      get { return _guidCustomizedResult; }
      set { _guidCustomizedResult = value; }
    }

    [Column(Name = "wfClsUseParentRadNumber")]
    public bool? UseParentRadNumber
    {
      get { return _useParentRadNumber; }
      set { _useParentRadNumber = value; }
    }

    [Column(Name = "dplyWFClass")]
    public MetadataState DeploymentState
    {
      get { return _deploymentState; }
      set { _deploymentState = value; }
    }

        [Column(Name = "wfClsHelpURL")]
        public string HelpUrl
        {
            get { return _helpUrl; }
            set { _helpUrl = value; }
        }

    [Association(ThisKey = "IdCategory", OtherKey = "Id")]
    public Category Category
    {
      get { return _category; }
      set { _category = value; }
    }

    /// <summary>
    /// Only OtherKey is set, so this side joins on the primary key Id.
    /// </summary>
    [Association(OtherKey = "IdWorkflowClass")]
    public List<Workflow> Workflows
    {
      get { return _workflows; }
      set { _workflows = value; }
    }

    /// <summary>
    /// Holds each WorkflowConfiguration whose IdWorkflowClass (column idWfClass) equals Id. Because
    /// it is a list, a class may have zero or several configuration rows, and
    /// WorkflowConfiguration.WorkflowClass is the reverse side.
    /// </summary>
    [Association(OtherKey = "IdWorkflowClass")]
    public List<WorkflowConfiguration> Configuration
    {
      get { return _configuration; }
      set { _configuration = value; }
    }

    #endregion Properties
  }
}
