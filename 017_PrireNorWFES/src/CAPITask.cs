/*
 * Exposes a workflow task's definition data read-only through ICAPITask, forwarding each property
 * to the wrapped task object.
 */
using System;

using PrireNor.Defs;
namespace PrireNor.WFES
{
  /// <summary>
  /// Public encapsulation of CTask class
  /// </summary>
  public class CAPITask : PrireNor.WFES.ICAPITask
  {
    /// <summary>
    /// Wrapped task, set only by the constructor; every property in this class is a getter that
    /// reads from it.
    /// </summary>
    private  CTask task;

    public int Id
    {
      get
      {
        return task.Id;
      }
    }

    public System.Guid Guid
    {
      get
      {
        return this.task.Guid;
      }
    }

    public string Name
    {
      get
      {
        return this.task.Name;
      }
    }

    public string DisplayName
    {
      get
      {
        return this.task.DisplayName;
      }
    }

    public string Description
    {
      get
      {
        return this.task.Description;
      }
    }

    public string HelpText
    {
      get
      {
        return this.task.HelpText;
      }
    }

    public int EstimatedDuration
    {
      get
      {
        return this.task.EstimatedDuration;
      }
    }

    public bool AllowsReassign
    {
      get
      { 
        return this.task.AllowsReassign;
      }
    }

    public CPhase Phase
    {
      get
      { 
        return this.task.Phase;
      }
    }

    public ETaskType TaskType
    {
      get
      {
        return this.task.TaskType;
      }
    }

    public CFunctionalArea FunctionalArea
    {
      get
      {
        return this.task.FunctionalArea;
      }
    }

    public bool SendNotification
    {
      get
      {
        return this.task.SendNotification;
      }
    }

    public int ExtendedEstimatedDuration
    {
      get
      {
        return this.task.ExtendedEstimatedDuration;
      }
    }



    /// <summary>
    /// Does not check the task for null, so a null task makes each property throw on its first
    /// read.
    /// </summary>
    public CAPITask(CTask task)
    {
      this.task = task;
    }
  }
}
