/*
 * Adapts a workflow work item, or a bare process when no work item exists, to the ICAPIWorkItem
 * contract used by business rules. The constructors pick the scope handed to the base class,
 * either the work item's scope or the process's case scope, and build the task and case wrappers
 * once. Properties backed by the work item check for it and throw a plain Exception when the
 * object was built from a process alone. Case, IdCase, IdApplication and WorkingCredential keep
 * working in that mode. OverrideSupportScopeSourceFromProcessDefinition can later swap the scope
 * and force scope support on.
 */
using System;
using System.Collections;
using PrireNor.PAL;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;

using PrireNor.Defs;

namespace PrireNor.WFES
{
  /// <summary>
  /// Workflow Engine Services API Workitem implementation
  /// </summary>
  public class CAPIWorkItem : CAPIWorkItemBase
  {
    /// <summary>
    /// Set only by OverrideSupportScopeSourceFromProcessDefinition; once it is true, SupportScopes
    /// returns true without consulting the process definition.
    /// </summary>
    private bool supportAutomaticScope;

    /// <summary>
    /// Encapsulated workitem
    /// </summary>
    internal CWorkItem workItem;

    /// <summary>
    /// Encapsulated work process
    /// </summary>
    internal CProcess process;

    /// <summary>
    /// Null when built from a process alone, so Task then returns null.
    /// </summary>
    private readonly CAPITask _apiTask;
    private readonly CAPICase _apiCase;

    #region ICAPIWorkItem Members

    public override long Id
    {
      // Returns 0 instead of throwing when there is no work item, unlike the other work item
      // properties.
      get { return this.workItem == null ? 0 : this.workItem.Id; }
    }

    public override int IdCase
    {
      // Read from the scope rather than from the work item, so it does not need a work item.
      get { return this.Scope.IdCase; }
    }

    public override DateTime EntryDate
    {
      get
      {
        if (this.workItem != null) { return this.workItem.EntryDate; }

        // Thrown when the instance was built from a process alone; the same check and message
        // guard the getters and setters from here down to TimerEventDuration.
        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.EntryDate = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    public override int Duration
    {
      get
      {
        if (this.workItem != null) { return this.workItem.Duration; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.Duration = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    public override DateTime EstimatedSolutionDate
    {
      get
      {
        if (this.workItem != null) { return this.workItem.EstimatedSolutionDate; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.EstimatedSolutionDate = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    public override EWorkItemState WorkItemState
    {
      get
      {
        if (this.workItem != null) { return this.workItem.WorkItemState; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.WorkItemState = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    public override PrireNor.WFES.ICAPITask Task
    {
      get
      {
        return this._apiTask;
      }
    }

    public override PrireNor.WFES.ICAPICase Case
    {
      get
      {
        return this._apiCase;
      }
    }

    public override ArrayList Assignees
    {
      get
      {
        if (this.workItem != null) { return this.workItem.Assignees; }

        throw new Exception("Workitem properties are not available here");
      }
    }

    public override bool AllowsBack
    {
      get
      {
        if (this.workItem != null) { return this.workItem.AllowsBack; }

        throw new Exception("Workitem properties are not available here");
      }
    }

    public override int ExtendedEstimatedDuration
    {
      get
      {
        if (this.workItem != null) { return this.workItem.ExtendedEstimatedDuration; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.ExtendedEstimatedDuration = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }
     
    public override DateTime ExtendedEstimatedSolutionDate
    {
      get
      {
        if (this.workItem != null) { return this.workItem.ExtendedEstimatedSolutionDate; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.ExtendedEstimatedSolutionDate = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    public override int TimerEventDuration
    {
      get
      {
        if (this.workItem != null) { return this.workItem.TimerEventDuration; }

        throw new Exception("Workitem properties are not available here");
      }
      set
      {
        if (this.workItem != null) { this.workItem.TimerEventDuration = value; }
        else
        {
          throw new Exception("Workitem properties are not available here");
        }
      }
    }

    #endregion

    /// <summary>
    /// The cast holds because every constructor sets the case to a CAPICase; scope support comes
    /// from the override flag first, then from the case's process definition.
    /// </summary>
    public override bool SupportScopes { get { return supportAutomaticScope || ((CAPICase)this.Case).ProcessDefinition.SupportsScopes; } }

    public override ICredential WorkingCredential
    {
      get { return this.Case.WorkingCredential; }
    }

    public override int IdApplication
    {
      // Relies on the process field, which every constructor sets.
      get { return this.process.ApplicationEntity.Id; }
    }

    public override string SurrogateKeyApplication
    {
      get { return this.process.ApplicationEntity.SurrogateKey; }
    }

    public override int CurrentUser
    {
      // Needs a work item, and reads the credential from the work item's own process, which in the
      // two-argument constructor need not be the process field.
      get { return this.workItem.Process.WorkingCredential.UserId; }
    }

    public override bool IsPlan
    {
      get
      {
        // A task counts as a plan when its activity id is not the empty Guid; like CanRelease and
        // CanCancelCase, this needs a work item.
        return workItem.Task.IdActivity != Guid.Empty;
      }

    }

    public override bool CanRelease
    {
      get { return workItem.Task.AllowReleaseActivity; }
    }

    public override bool CanCancelCase
    {
      get { return workItem.Task.AllowCancelCase; }
    }


    /// <summary>
    /// /Gets the specified assignee rule expression.
    /// </summary>
    /// <param name="assigneeRuleExpression">The assignee rule expression.</param>
    /// <returns></returns>
    public override object GetXpathValueExpressionRule(string assigneeRuleExpression)
    {
      // Evaluates through the work item's scope, not the Scope property, so an override of Scope
      // does not affect it.
      return this.workItem.Scope.getXPath(assigneeRuleExpression);
    }
    /// <summary>
    /// When Story Mode is active use this method to select afterwards the correct Business Entity
    /// In Story MOde Scope system isn't used, this method allows the new character of mix Scopes and
    /// DataObjects in Story Executors process
    /// </summary>
    /// <param name="scope"></param>
    public void OverrideSupportScopeSourceFromProcessDefinition(IScopeable scope)
    {
      // Only Scope and the flag change; Context and RuleProperties still hold the scope given at
      // construction.
      this.Scope = scope;
      this.supportAutomaticScope = true;
    }
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CAPIWorkItem" /> class.
    /// </summary>
    /// <param name="workItem">The work item.</param>
    /// <param name="process">The process.</param>
    public CAPIWorkItem(CWorkItem workItem, CProcess process)
      : base(workItem.Scope)
    {
      // The base call reads workItem.Scope first, so a null work item fails before this body runs.
      this.workItem = workItem;
      this.process = process;
      this._apiTask = new CAPITask(workItem.Task);
      // The case wraps the process argument, which need not be the work item's own process.
      this._apiCase = new CAPICase(process);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CAPIWorkItem" /> class.
    /// </summary>
    /// <param name="workItem">The work item.</param>
    public CAPIWorkItem(CWorkItem workItem)
      : base(workItem.Scope)
    {
      this.workItem = workItem;
      this._apiTask = new CAPITask(workItem.Task);
      // Both the process field and the case come from the work item's own process.
      this.process = workItem.Process;
      this._apiCase = new CAPICase(workItem.Process);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CAPIWorkItem" /> class.
    /// </summary>
    /// <param name="process">The process.</param>
    public CAPIWorkItem(CProcess process)
      : base(process.caseScope)
    {
      // Task is null here.
      this.process = process;
      // Without a work item, Id returns 0 and the guarded properties throw.
      this.workItem = null;
      this._apiTask = null;
      this._apiCase = new CAPICase(process);
    }
    #endregion
  }
}
