/*
 * Maps one VWBA_TRANSITION row onto a LINQ to SQL entity that links one Task to another inside a
 * Workflow, using only Table, Column and Association attributes over field-backed properties.
 * Scalar properties hold the foreign keys, diagram geometry and ports. The Association properties
 * pair those keys with Task, Workflow and ErrorCode entities, and with child TransitionPoint and
 * TransitionCondition rows whose IdTransition matches Id. Nothing here keeps a key property and
 * its navigation property in step, so code that sets one must set the other itself.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  [Table(Name = "VWBA_TRANSITION")]
  public class Transition
  {
    #region Members

    /// <summary>
    /// Primary key filled in by the database on insert (IsDbGenerated), so a new instance reads 0
    /// until it is assigned or LINQ to SQL reads the generated value back after submitting.
    /// </summary>
    private int _id;
    private string _name;
    private string _displayName;
    private string _description;
    /// <summary>
    /// Nullable, so a row may lack either endpoint; when IdTaskFrom or IdTaskTo is null, the
    /// matching TaskFrom or TaskTo association has no key to join on.
    /// </summary>
    private int? _idTaskFrom;
    private int? _idTaskTo;
    private int? _idWorkflow;
    private int? _x;
    private int? _y;
    private int? _width;
    private int? _height;
    private bool? _isDefault;
    private TransitionType _transitionType;
    private MetadataState _deploymentState;
    private int? _startPort;
    private int? _endPort;
    private int? _idErrorCode;

    private Task _taskFrom;
    private Task _taskTo;
    private Workflow _workflow;
    private ErrorCode _errorCode;
    /// <summary>
    /// Neither child list has an initializer, so both are null on a new instance until assigned or
    /// loaded; code that adds points or conditions must create the list first.
    /// </summary>
    private List<TransitionPoint> _points;
    private List<TransitionCondition> _transitionConditions;
    /// <summary>
    /// Each new instance gets a fresh Guid at construction; loading a row overwrites it through the
    /// Guid setter with the stored guidTransition value.
    /// </summary>
    private Guid _guid = Guid.NewGuid();

    #endregion Members


    #region Properties
    [Column(Name = "idTransition", IsPrimaryKey = true, IsDbGenerated = true)]
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// CanBeNull = false declares trName non-nullable to LINQ to SQL, but the string property still
    /// accepts null, so Name must be set before inserting.
    /// </summary>
    [Column(Name = "trName", CanBeNull = false)]
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    [Column(Name = "trDisplayName")]
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    [Column(Name = "trDescription")]
    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    [Column(Name = "idTaskFrom")]
    public int? IdTaskFrom
    {
      get { return _idTaskFrom; }
      set { _idTaskFrom = value; }
    }

    [Column(Name = "idTaskTo")]
    public int? IdTaskTo
    {
      get { return _idTaskTo; }
      set { _idTaskTo = value; }
    }

    [Column(Name = "idWorkflow")]
    public int? IdWorkflow
    {
      get { return _idWorkflow; }
      set { _idWorkflow = value; }
    }

    [Column(Name = "guidTransition")]
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }

    [Column(Name = "DiagramXPos")]
    public int? X
    {
      get { return _x; }
      set { _x = value; }
    }

    [Column(Name = "DiagramYPos")]
    public int? Y
    {
      get { return _y; }
      set { _y = value; }
    }

    [Column(Name = "DiagramWidth")]
    public int? Width
    {
      get { return _width; }
      set { _width = value; }
    }

    [Column(Name = "DiagramHeight")]
    public int? Height
    {
      get { return _height; }
      set { _height = value; }
    }

    [Column(Name = "trDefaultOption")]
    public bool? IsDefault
    {
      get { return _isDefault; }
      set { _isDefault = value; }
    }

    [Column(Name = "idTransitionType")]
    public TransitionType TransitionType
    {
      get { return _transitionType; }
      set { _transitionType = value; }
    }

    [Column(Name = "dplyTransition")]
    public MetadataState DeploymentState
    {
      get { return _deploymentState; }
      set { _deploymentState = value; }
    }

    [Column(Name = "trStartPort")]
    public int? StartPort
    {
      get { return _startPort; }
      set { _startPort = value; }
    }

    [Column(Name = "trEndPort")]
    public int? EndPort
    {
      get { return _endPort; }
      set { _endPort = value; }
    }

    [Column(Name = "idErrorCode")]
    public int? IdErrorCode
    {
      get { return _idErrorCode; }
      set { _idErrorCode = value; }
    }

    [Association(ThisKey = "IdTaskFrom", OtherKey = "Id")]
    public Task TaskFrom
    {
      get { return _taskFrom; }
      set { _taskFrom = value; }
    }

    [Association(ThisKey = "IdTaskTo", OtherKey = "Id")]
    public Task TaskTo
    {
      get { return _taskTo; }
      set { _taskTo = value; }
    }

    [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
    public Workflow Workflow
    {
      get { return _workflow; }
      set { _workflow = value; }
    }

    [Association(ThisKey = "IdErrorCode", OtherKey = "Id")]
    public ErrorCode ErrorCode
    {
      get { return _errorCode; }
      set { _errorCode = value; }
    }

    /// <summary>
    /// Only OtherKey is given, so this side joins on its primary key Id; the list holds
    /// TransitionPoint rows whose IdTransition equals Id, with TransitionPoint.Transition as the
    /// reverse side.
    /// </summary>
    [Association(OtherKey = "IdTransition")]
    public List<TransitionPoint> Points
    {
      get { return _points; }
      set { _points = value; }
    }

    [Association(OtherKey = "IdTransition")]
    public List<TransitionCondition> TransitionConditions
    {
      get { return _transitionConditions; }
      set { _transitionConditions = value; }
    }

    #endregion Properties
  }
}
