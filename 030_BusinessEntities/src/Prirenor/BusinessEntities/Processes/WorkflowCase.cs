/*
 * Maps one WFCASE row, a case tied to a Workflow by IdWorkflow, onto a LINQ to SQL entity. The
 * class holds only field-backed properties and declares no associations, so the related workflow,
 * users, parent case and organization are reached only through their raw Id values. Non-nullable
 * value-type properties such as the creation date, workflow, state and amount always carry a
 * value, while the others are nullable and may be absent. Id is the only key, and unlike the other
 * entities here, the database does not generate it.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  [Table(Name = "WFCASE")]
  public class WorkflowCase
  {

    /// <summary>
    /// IsPrimaryKey without IsDbGenerated means LINQ to SQL inserts whatever Id holds, so the
    /// caller must assign a unique case id before submitting; a new instance left unset would
    /// insert 0.
    /// </summary>
    private int _id;
    /// <summary>
    /// Non-nullable, so an instance never given a creation date holds DateTime.MinValue and writes
    /// that value.
    /// </summary>
    private DateTime _caseCreationDate;
    private DateTime? _caseSolutionDate;
    private DateTime? _caseEstimatedSolutionDate;
    private int? _priority;
    private int? _severity;
    private int _idWorkflow;
    private int? _idCreatorUser;
    private int? _idCaseManager;
    /// <summary>
    /// IdWorkflow and IdCaseState are the only non-nullable int keys; when left unset they read 0,
    /// not null.
    /// </summary>
    private int _idCaseState;
    /// <summary>
    /// Parent case, parent task and parent work item are each optional; IdParentWorkItem is a long?
    /// while the other keys are int?, so it cannot be copied into them without a narrowing cast.
    /// </summary>
    private int? _idParentCase;
    private int? _idParentTask;
    private int? _idSubProcessType;
    private string _radicationNumber;
    private long? _idParentWorkItem;
    private DateTime? _caseExtEstimatedSolutionDate;
    private int? _idCasePath;
    /// <summary>
    /// AncestorPath is a free string with no format enforced here, and the class does not derive it
    /// from IdParentCase.
    /// </summary>
    private string _ancestorPath;
    /// <summary>
    /// CaseClosed is an int?, not a bool, so null, 0 and any other value are distinct states as far
    /// as this class is concerned.
    /// </summary>
    private int? _caseClosed;
    /// <summary>
    /// Amount is a non-nullable decimal, so a case with no amount set stores 0.
    /// </summary>
    private decimal _amount;
    private int? _idOrganization;
    private int? _duration;
    private int? _idCaseAccess;
    /// <summary>
    /// Assigned a fresh Guid when the object is constructed; loading a row replaces it through the
    /// setter with the stored CaseGUID.
    /// </summary>
    private Guid _guid = Guid.NewGuid();

    
    #region Properties

    [Column(Name = "idCase", IsPrimaryKey = true)]
    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    [Column(Name = "casCreationDate")]
    public DateTime CaseCreationDate
    {
      get
      {
        return _caseCreationDate;
      }
      set
      {
        _caseCreationDate = value;
      }
    }

    [Column(Name = "casSolutionDate")]
    public DateTime? CaseSolutionDate
    {
      get
      {
        return _caseSolutionDate;
      }
      set
      {
        _caseSolutionDate = value;
      }
    }

    [Column(Name = "casEstimatedSolutionDate")]
    public DateTime? CaseEstimatedSolutionDate
    {
      get
      {
        return _caseEstimatedSolutionDate;
      }
      set
      {
        _caseEstimatedSolutionDate = value;
      }
    }

    [Column(Name = "priority")]
    public int? Priority
    {
      get
      {
        return _priority;
      }
      set
      {
        _priority = value;
      }
    }

    [Column(Name = "severity")]
    public int? Severity
    {
      get
      {
        return _severity;
      }
      set
      {
        _severity = value;
      }
    }

    [Column(Name = "idWorkflow")]
    public int IdWorkflow
    {
      get
      {
        return _idWorkflow;
      }
      set
      {
        _idWorkflow = value;
      }
    }

    [Column(Name = "idCreatorUser")]
    public int? IdCreatorUser
    {
      get
      {
        return _idCreatorUser;
      }
      set
      {
        _idCreatorUser = value;
      }
    }

    [Column(Name = "idCaseManager")]
    public int? IdCaseManager
    {
      get
      {
        return _idCaseManager;
      }
      set
      {
        _idCaseManager = value;
      }
    }

    [Column(Name = "idCaseState")]
    public int IdCaseState
    {
      get
      {
        return _idCaseState;
      }
      set
      {
        _idCaseState = value;
      }
    }


    [Column(Name = "idParentCase")]
    public int? IdParentCase
    {
      get
      {
        return _idParentCase;
      }
      set
      {
        _idParentCase = value;
      }
    }

    [Column(Name = "idParentTask")]
    public int? IdParentTask
    {
      get
      {
        return _idParentTask;
      }
      set
      {
        _idParentTask = value;
      }
    }

    [Column(Name = "idSubProcType")]
    public int? IdSubProcessType
    {
      get
      {
        return _idSubProcessType;
      }
      set
      {
        _idSubProcessType = value;
      }
    }

    [Column(Name = "radNumber")]
    public string RadicationNumber
    {
      get
      {
        return _radicationNumber;
      }
      set
      {
        _radicationNumber = value;
      }
    }

    [Column(Name = "idParentWorkItem")]
    public long? IdParentWorkItem
    {
      get
      {
        return _idParentWorkItem;
      }
      set
      {
        _idParentWorkItem = value;
      }
    }

    [Column(Name = "casExtEstimatedSolutionDate")]
    public DateTime? CaseExtEstimatedSolutionDate
    {
      get
      {
        return _caseExtEstimatedSolutionDate;
      }
      set
      {
        _caseExtEstimatedSolutionDate = value;
      }
    }

    [Column(Name = "idCasePath")]
    public int? IdCasePath
    {
      get
      {
        return _idCasePath;
      }
      set
      {
        _idCasePath = value;
      }
    }

    [Column(Name = "ancestorPath")]
    public string AncestorPath
    {
      get
      {
        return _ancestorPath;
      }
      set
      {
        _ancestorPath = value;
      }
    }

    [Column(Name = "CaseClosed")]
    public int? CaseClosed
    {
      get
      {
        return _caseClosed;
      }
      set
      {
        _caseClosed = value;
      }
    }

    [Column(Name = "amount")]
    public decimal Amount
    {
      get
      {
        return _amount;
      }
      set
      {
        _amount = value;
      }
    }

    [Column(Name = "idOrg")]
    public int? IdOrganization
    {
      get
      {
        return _idOrganization;
      }
      set
      {
        _idOrganization = value;
      }
    }

    [Column(Name = "duration")]
    public int? Duration
    {
      get
      {
        return _duration;
      }
      set
      {
        _duration = value;
      }
    }

    [Column(Name = "idCaseAccess")]
    public int? IdCaseAccess
    {
      get
      {
        return _idCaseAccess;
      }

      set
      {
        _idCaseAccess = value;
      }
    }

    [Column(Name = "CaseGUID")]
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }


    #endregion
  }
}
