/*
 * Wraps a workflow process object behind the ICAPICase interface, so callers reach case data
 * through one object. Each property and method reads from, writes to or calls the process held in
 * a single field, and the wrapper keeps no state of its own. The only added logic is the parent
 * case number lookup and a parent id setter that always throws. The process passed to the
 * constructor must be non-null, since no member checks it before use.
 */
using System;
using System.Collections;
using PrireNor.Commons;

using PrireNor.PALII;

using PrireNor.Web.Interfaces;

using Prirenor.UtilCommon.Logger.EventLogCore;




namespace PrireNor.WFES
{
  public class CAPICase : ICAPICase
  {
    /// <summary>
    /// Wrapped process, set once by the constructor and never replaced; every member goes through
    /// it.
    /// </summary>
    private CProcess process;

    public int Id
    {
      get
      {
        return process.Id;
      }
    }

    public string RadicationNumber
    {
      get
      {
        return process.RadicationNumber;
      }
    }

    /// <summary>
    /// Returns the radication number, so it always equals RadicationNumber.
    /// </summary>
    public string CaseNumber
    {
      get
      {
        return process.RadicationNumber;
      }
    }

    public string Guid
    {
      get
      {
        return process.GUID;
      }
    }

    public DateTime CreationDate
    {
      get
      {
        return process.CreationDate;
      }
      set
      {
        process.CreationDate = value;
      }
    }

    public DateTime SolutionDate
    {
      get
      {
        return process.SolutionDate;
      }
      set
      {
        process.SolutionDate = value;
      }
    }

    public DateTime ExtendedSolutionDate
    {
      get
      {
        return process.ExtendedSolutionDate;
      }
      set
      {
        process.ExtendedSolutionDate = value;
      }
    }

    public Defs.EPriority Priority
    {
      get
      {
        return process.Priority;
      }
      set
      {
        process.Priority = value;
      }

    }

    public Defs.ESeverity Severity
    {
      get
      {
        return process.Severity;
      }
      set
      {
        process.Severity = value;
      }

    }

    public CProcessDefinition ProcessDefinition
    {
      get
      {
        return process.ProcessDefinition;
      }
    }

    public PrireNor.Organization.CUser Creator
    {
      get
      {
        return process.Creator;
      }
      set
      {
        process.Creator = value;
      }
    }

    public Defs.EProcessState ProcessState
    {
      get
      {
        return process.ProcessState;
      }
      set
      {
        process.ProcessState = value;
      }

    }

    public int ParentProcessId
    {
      get
      {
        return process.ParentProcessId;
      }
      set
      {
        // Rejects every assignment with NotSupportedException, so business rules can still read
        // the parent id but can no longer change it through the case.
        throw new NotSupportedException("There is a business rule executing a method that is no longer supported: Me.Case.ParentProcessId.\nContact support for assistance.;");
      }

    }

    public string ParentProcessCaseNumber
    {
      get
      {
        // Looks the parent up on each read instead of caching it; a case without a parent yields
        // an empty string rather than null, so callers can compare the result without a null
        // check.
        CProcess pParent = process.getParentProcess();
        if (pParent != null)
        {
          return pParent.RadicationNumber;
        }
        return string.Empty;
      }
    }

    public int ParentTaskId
    {
      get
      {
        return process.ParentTaskId;
      }
    }

    public Defs.ESubProcessType SubProcessType
    {
      get
      {
        return process.SubProcessType;
      }
    }

    public PrireNor.Authentication.CCredential WorkingCredential
    {
      get
      {
        return process.WorkingCredential;
      }
    }

    public ArrayList CurrentWorkItems
    {
      get
      {
        return process.CurrentWorkItems;
      }
    }

    public CApplicationProperties Properties
    {
      get
      {
        return process.Properties;
      }

    }

    public PrireNor.EntityManager.CEntity ApplicationEntity
    {
      get
      {
        return process.ApplicationEntity;
      }
    }



    public bool AllowsBack
    {
      get
      {
        return process.AllowsBack;
      }
    }

    public string Path
    {
      get
      {
        return process.Path;
      }
      set
      {
        process.Path = value;
      }
    }

    public decimal Amount
    {
      get
      {
        return process.Amount;
      }
      set
      {
        process.Amount = value;
      }
    }

    public PrireNor.Organization.COrganization Organization
    {
      get
      {
        return process.Organization;
      }
    }

    /// <summary>
    /// Keeps the given process by reference without checking it, so the setters here change that
    /// same process object for every other holder of it.
    /// </summary>
    public CAPICase(CProcess process)
    {
      this.process = process;
    }

    public ArrayList getChildProcesses()
    {
      return process.getChildProcesses();
    }

    public CWorkItem getWorkItem(int iTaskId)
    {
      return process.getWorkItem(iTaskId);
    }

    public CWorkItem getWorkItem(string taskName)
    {
      return process.getWorkItem(taskName);
    }

    public CWorkItem getWorkItemById(long idWorkitem)
    {
      return process.getWorkItemById(idWorkitem);
    }

    /// <summary>
    /// Returns the same list as the CurrentWorkItems property; both read it from the process on
    /// each call.
    /// </summary>
    public ArrayList getCurrentWorkItems()
    {
      return process.CurrentWorkItems;
    }
    public void assignWorkItem(int iTaskId, int iNewUserId, bool bReplace)
    {
      process.assignWorkItem(iTaskId, iNewUserId, bReplace);
    }
    public void assignWorkItem(string sTaskName, int iNewUserId, bool bReplace)
    {
      process.assignWorkItem(sTaskName, iNewUserId, bReplace);
    }
    public void assignWorkItemById(long idWorkitem, int iNewUserId, bool bReplace)
    {
      // Unlike the other two overloads, this one forwards three extra fixed arguments (false,
      // null, true) to the process, whose assignWorkItemById method decides their effect.
      process.assignWorkItemById(idWorkitem, iNewUserId, bReplace, false, null, true);
    }

    public void persistProcess()
    {
      process.persistProcess();
    }

    public void persistProperties(long idWorkitem)
    {
      process.persistProperties(idWorkitem);
    }
  }
}
