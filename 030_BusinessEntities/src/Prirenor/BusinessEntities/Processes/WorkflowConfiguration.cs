/*
 * Maps one WFCONFIG row, a set of on/off switches for logging, alarms and notifications, onto a
 * LINQ to SQL entity owned by a WorkflowClass through IdWorkflowClass. The WorkflowClass
 * association and WorkflowClass.Configuration are the two ends of that link.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  /// <summary>
  /// Defines entity mapping for Workflow Configuration [WFCONFIG]
  /// </summary>
  [Table(Name = "WFCONFIG")]
  public class WorkflowConfiguration
  {
    #region Members

    private int _id;
    /// <summary>
    /// All four switches are non-nullable bools, so a new configuration has every feature off until
    /// it is set.
    /// </summary>
    private bool _enableTaskLogging;
    private bool _enablePropertyLogging;
    private bool _enableAlarms;
    private bool _enableNotifications;
    /// <summary>
    /// Non-nullable, so every configuration row names a class; it is stored in column idWfClass,
    /// the same column name WorkflowClass uses for its own key.
    /// </summary>
    private int _idWorkflowClass;
    private MetadataState _deploymentState;

    private WorkflowClass _workflowClass;
    private Guid _guid = Guid.NewGuid();

    #endregion Members

    #region Properties

    [Column(Name = "idWfConfig", IsPrimaryKey = true, IsDbGenerated = true)]
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    [Column(Name = "enableTaskLogging")]
    public bool EnableTaskLogging
    {
      get { return _enableTaskLogging; }
      set { _enableTaskLogging = value; }
    }

    [Column(Name = "enablePropertyLogging")]
    public bool EnablePropertyLogging
    {
      get { return _enablePropertyLogging; }
      set { _enablePropertyLogging = value; }
    }

    [Column(Name = "enableAlarms")]
    public bool EnableAlarms
    {
      get { return _enableAlarms; }
      set { _enableAlarms = value; }
    }

    [Column(Name = "enableNotifications")]
    public bool EnableNotifications
    {
      get { return _enableNotifications; }
      set { _enableNotifications = value; }
    }

    [Column(Name = "idWfClass")]
    public int IdWorkflowClass
    {
      get { return _idWorkflowClass; }
      set { _idWorkflowClass = value; }
    }
    [Column(Name = "guidWfConfig")]
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }

    [Column(Name = "dplyWfConfig")]
    public MetadataState DeploymentState
    {
      get { return _deploymentState; }
      set { _deploymentState = value; }
    }

    [Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
    public WorkflowClass WorkflowClass
    {
      get { return _workflowClass; }
      set { _workflowClass = value; }
    }

    #endregion Properties
  }
}
