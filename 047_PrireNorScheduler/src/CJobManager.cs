/*
 * Creates, looks up and removes scheduler jobs through a data adapter chosen by content type: data
 * jobs use CInternalJobDA and metadata jobs use CCustomJobDA. Job objects come from CJobFactory,
 * keyed by the same content type, so a manager only builds jobs of its own kind. Creation
 * validates the name, refuses duplicates, stores the row through the adapter and then builds the
 * job from the new id. The parameterless constructor gives a data job manager, which is what the
 * orchestrators use to check whether a job type is enabled.
 */
using System;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using Prirenor.UtilCommon;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Defs;
using LanguageExt;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.Scheduler
{
  public class CJobManager : IDisposable
  {
    #region Member

    protected CJobAdapterDA m_oJobDA;
    private bool m_bDisposed;
    protected JobContentType m_eContentType;

    #endregion Member

    #region Constructor

    public CJobManager():this(JobContentType.Data )
    {
    }

    public CJobManager( JobContentType eContentType)
    {
      m_eContentType = eContentType;
      if (m_eContentType == JobContentType.Data )
      {
        m_oJobDA = new CInternalJobDA();
      }
      else if (m_eContentType == JobContentType.Metadata)
      {
          m_oJobDA = new CCustomJobDA();
      }
      else
      {
        // Any other content type fails the assertion and leaves m_oJobDA null.
        System.Diagnostics.Trace.Assert(false);
      }
    }
    #endregion Constructor

    #region IDisposable

    /// <summary>
    /// Only sets the disposed flag; nothing is released.
    /// </summary>
    public void Dispose()
    {
      if (!m_bDisposed)
      {
        m_bDisposed = true;
      }
    }

    #endregion IDisposable

    #region Methods

    /// <summary>
    /// Create a new job
    /// </summary>
    /// <param name="jobParameters">Job parameters (name must be unique)</param>
    public CJob CreateJob(JobParameters jobParameters)
    {
      return InternalCreateJob(jobParameters);
    }

    /// <summary>
    /// Returns a job from its id
    /// </summary>
    /// <param name="idJob">Job Id</param>
    /// <returns>Job entity</returns>
    public CJob GetJob(int idJob)
    {
      return CJobFactory.CreateJob(m_eContentType, idJob);
    }

    /// <summary>
    /// Gets a job with the job name
    /// </summary>
    public CJob GetJobByName( string sJobName )
    {
      int  nJobId = 0;
      nJobId = m_oJobDA.GetJobIdByName(  sJobName );
      // The adapter returns 0 when no job has that name, and that is mapped to null rather than an
      // exception.
      if( nJobId == 0 )
      {
        return null;
      }

      return GetJob( nJobId );  
    }

    public void RemoveJobs( int idCase )
    {
      m_oJobDA.MarkJobsAsDeleted( idCase );
    }

    public void RemoveJobs(int idCase, long idParentWorkitem )
    {
      m_oJobDA.MarkJobsAsDeleted(idCase, idParentWorkitem );
    }

    #endregion Methods

    #region InternalMethods

    private CJob InternalCreateJob(JobParameters parameters)
    {
      JobParameters p = parameters;
      if (string.IsNullOrEmpty(p.Name))
      {
        throw new CSchedulerException(BaseApplicationException.ENumberError.CJOBMGR_INVALID_PARAM,
            CResources.GetResourceString("CJobMgr_InvalidParam", "CJobManager - Invalid parameters."));
      }
      // Duplicate names are rejected with CJOBMGR_JOB_EXISTS; a null or empty name was already
      // rejected with CJOBMGR_INVALID_PARAM.
      if (!m_oJobDA.ExistsJob(p.Name))
      {
        int idJob = m_oJobDA.AddJob(parameters);
        CJob oJob = CJobFactory.CreateJob(
            m_eContentType,
            idJob,
            p.Name,
            p.Description,
            (JobType)p.JobType,
            p.CreationDate,
            p.JobEnabled,
            p.IdCreatorUser.IfNone(-1),            
            DateTime.MinValue,
            p.CaseId.IfNone(-1),
            p.IdWorkitem.IfNone(-1)
            );
        // The next run time is set only when the parameters carry one.
        p.NextRunTime.IfSome(date => oJob.SetNextRunTime(date));
        return oJob;
      }
      else
      {
        throw new CSchedulerException(BaseApplicationException.ENumberError.CJOBMGR_JOB_EXISTS,
            CResources.GetResourceString("CJobMgr_Exists", "CJobManager - Job alredy exists."));
      }
    }



    internal bool isJobTypeEnabled(JobType jobType)
    {
      return m_oJobDA.isJobTypeEnabled(jobType);
    }

    #endregion InternalMethods
  }
}
