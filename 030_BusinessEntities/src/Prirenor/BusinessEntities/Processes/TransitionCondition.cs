/*
 * Maps one VWBA_TRANSITIONCONDITION row, a named condition attached to both a Task and a
 * Transition, onto a LINQ to SQL entity with plain field-backed properties. Its IdTask and
 * IdTransition keys feed the Task and Transition associations, and Transition.TransitionConditions
 * is the other end of the Transition link.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  /// <summary>
  /// Defines entity mapping for Transition Condition [VWBA_TRANSITIONCONDITION]
  /// </summary>
  [Table(Name = "VWBA_TRANSITIONCONDITION")]
  public class TransitionCondition
  {
    private int _id;
    /// <summary>
    /// Unlike Transition.IdTaskFrom, these keys are non-nullable ints, so every condition row names
    /// both a task and a transition; an unset key reads 0.
    /// </summary>
    private int _idTask;
    private int _idTransition;
    private string _name;
    private string _displayName;
    private bool _isElse;
    private MetadataState _deploymentState;
    /// <summary>
    /// guidRule has no initializer, unlike _guid below, so GuidRule gets no fresh value at
    /// construction and must be assigned explicitly.
    /// </summary>
    private Guid guidRule;

    private Task _task;
    private Transition _transition;
    private Guid _guid = Guid.NewGuid();

    #region Properties

    [Column(Name = "idTransitionCondition", IsPrimaryKey = true, IsDbGenerated = true)]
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

    [Column(Name = "idTask")]
    public int IdTask
    {
      get
      {
        return _idTask;
      }
      set
      {
        _idTask = value;
      }
    }

    [Column(Name = "idTransition")]
    public int IdTransition
    {
      get
      {
        return _idTransition;
      }
      set
      {
        _idTransition = value;
      }
    }

    [Column(Name = "tcName", CanBeNull = false)]
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
      }
    }

    [Column(Name = "tcDisplayName")]
    public string DisplayName
    {
      get
      {
        return _displayName;
      }
      set
      {
        _displayName = value;
      }
    }

    /// <summary>
    /// IsElse is a plain bool, so a condition that never has it set is not marked as the else case.
    /// </summary>
    [Column(Name = "isElse")]
    public bool IsElse
    {
      get
      {
        return _isElse;
      }
      set
      {
        _isElse = value;
      }
    }

    [Column(Name = "guidTransitionCondition")]
    public Guid Guid
    {
      get
      {
        return _guid;
      }
      set
      {
        _guid = value;
      }
    }

    [Column(Name = "dplyTransitionCondition")]
    public MetadataState DeploymentState
    {
      get
      {
        return _deploymentState;
      }
      set
      {
        _deploymentState = value;
      }
    }

    [Association(ThisKey = "IdTask", OtherKey = "Id")]
    public Task Task
    {
      get { return _task; }
      set { _task = value; }
    }

    [Association(ThisKey = "IdTransition", OtherKey = "Id")]
    public Transition Transition
    {
      get { return _transition; }
      set { _transition = value; }
    }

    [Column(Name = "guidRule")]
    public Guid GuidRule
    {
      get { return guidRule; }
      set { guidRule = value; }
    }

    #endregion
  }
}
