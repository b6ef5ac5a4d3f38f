/*
 * Creates and manages one scheduler job per timer defined on a work item's task, so the scheduler
 * can fire those timers for that work item. The timer definitions are read from the database once
 * per task and then kept in the global cache, so every work item of the same task shares one list.
 * Each job gets a name of the form "Timer WI {workItemId} {n}", with n counting from 1. The
 * enable, disable and unregister methods find jobs again only by rebuilding these names, so
 * registerTimers must run before any of them can find a job.
 */
using System;
using System.Data;
using System.Collections;
using LanguageExt;

using PrireNor.Scheduler;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;

using PrireNor.Cache;
using PrireNor.WFES.DA;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;

namespace PrireNor.WFES.Timers
{
	public class CTimerManager
	{
		CWorkItem m_workItem;
		bool disposed = false;
		private CTimerManagerDA tmDA;
		/// <summary>
		/// Created on first access and reused for the life of this instance.
		/// </summary>
		protected CTimerManagerDA timerManagerDA
		{
			get 
			{
				if (tmDA == null)
				{
					this.tmDA = new CTimerManagerDA();
				}
				return this.tmDA;        
			}			
		}
		public CTimerManager(CWorkItem workItem)
		{
			m_workItem = workItem;
		}

		/// <summary>
		/// Returns 0 and creates nothing when timer is null. Otherwise it builds a Wait job linked
		/// to the work item's process and id, with one step that ends by quitting with success or
		/// failure. It adds a schedule taken from the timer's recurring flag and schedule type,
		/// sets the first run one interval after the start, and saves the job.
		/// </summary>
		protected int addJob(CTimer timer, DateTime dtStartDate, int iRecurrTime, string sJobCode, string sJobName, string sJobDescription, 
									string sJobStepName, string sJobStepDescription, string sScheduleName, int iOrder)
		{
			int jobId = 0;

			if(timer != null)
			{
				
				CJobManager manager = new CJobManager();
				JobParameters scheduledTimerJob = new JobParameters(sJobName, sJobDescription, JobType.Wait, DateTime.Now, 
					true, Option<int>.None, this.m_workItem.Process.Id, this.m_workItem.Id);
				CJob job = manager.CreateJob(scheduledTimerJob);

				manager.Dispose();

				job.AddJobStep(sJobStepName, sJobStepDescription, sJobCode, -1, iOrder, OnEndStep.QuitWithSuccess, OnEndStep.QuitWithFailure);
				job.AddJobSchedule(sScheduleName, timer.Recurring, dtStartDate, iRecurrTime, timer.SchType);

				jobId = job.Id;
                // For example, a start of 10:00 with iRecurrTime 15 gives a next run at 10:15.
                job.SetNextRunTime(dtStartDate.AddMinutes(iRecurrTime));
                job.Update();
			}

			return jobId;
		}


		/// <summary>
		/// Any failure, including an id with no job, is caught and ignored, so callers get no
		/// signal.
		/// </summary>
		protected void removeJob(int iJobId)
		{			
			CJobManager manager = new CJobManager();
			try
			{
				CJob job = manager.GetJob(iJobId);
				manager.Dispose();
				job.Delete();
			}
			catch
			{
			}
		}


		public void registerTimers()
		{
			ArrayList timers = this.getAllTimers(m_workItem);

			if(timers != null)
			{
				// i is both the name suffix and the step order. For work item 42 with two timers,
				// this gives the names "Timer WI 42 1" and "Timer WI 42 2".
				int i = 1;
				foreach(CTimer timer in timers)
				{					
					addJob(	timer, 
							DateTime.Now, 
							timer.Interval, 
							"CHelper.doWorkItemTimer(" + m_workItem.Process.Id + ", " + this.m_workItem.Id + ");", 
							"Timer WI " + this.m_workItem.Id + " "  + (i), 
							"WorkItem " + this.m_workItem.Id, 
							"Timer",
							"Task " + this.m_workItem.Task.Id,
							"Scheduled Timer",
                            i++
							);				
				}								
			}			
		}


		public void unregisterTimers()
		{
			ArrayList timers = this.getAllTimers(m_workItem);

			if(timers != null && timers.Count > 0)
			{
				CJobManager manager = new CJobManager();
				
				// Rebuilds names 1..Count from the current timer list. Only jobs found under those
				// names are deleted.
				for(int i=1; i <= timers.Count; i++)
				{
					CJob job = manager.GetJobByName("Timer WI " + m_workItem.Id + " " + (i));
					if(job != null)
					{
						job.Delete();
					}
				}
				
				manager.Dispose();
			}					
		}


		protected ArrayList getAllTimers(CWorkItem WorkItem)
		{			
			// The cache is keyed by the "TEVTIMERS" region and the task id. An empty list is
			// cached too, so a task with no timers is not queried again while the entry lives.
			ArrayList arrTimers = (ArrayList) CCacheManager.GlobalCache.GetData("TEVTIMERS", m_workItem.Task.Id.ToString());
			
			if(arrTimers == null)
			{
				arrTimers = new ArrayList();

				foreach(DataRow row in this.timerManagerDA.getAllTimers(m_workItem.Task.Id).Rows)
				{
					// Each row becomes a timer with a minutely schedule type and the flag set to
					// true.
					CTimer timer = new CTimer(Convert.ToInt32(row["idTaskEvent"]),
											Convert.ToInt32(row["idRule"]),
											Convert.ToInt32(row["tskEvTime"]),
											SchType.Minutely,
											true);
					arrTimers.Add(timer);
				}

				CCacheManager.GlobalCache.Add("TEVTIMERS", m_workItem.Task.Id.ToString(), arrTimers);
			}
			return arrTimers;
		}


		public void enableTimers()
		{
			this.enableTimers(m_workItem);
		}


		protected void enableTimers(CWorkItem workItem)
		{			
			CJobManager manager = new CJobManager();
			CJob job;
			int i = 1;
			
			// Walks the names upward from 1 and stops at the first name with no job. If job 2 is
			// missing, job 3 is never reached.
			do
			{
				job = manager.GetJobByName("Timer WI " + m_workItem.Id + " " + (i));
				if(job != null)
				{
					this.enableJob(job.Id);
				}
				i++;
			}
			while(job != null);
			
			manager.Dispose();
		}


		public void disableTimers()
		{
			this.disableTimers(m_workItem);
		}


		protected void disableTimers(CWorkItem workItem)
		{			
			CJobManager manager = new CJobManager();
			CJob job;
			int i = 1;
			
			// Uses the same walk as enabling: it stops at the first missing name.
			do
			{
				job = manager.GetJobByName("Timer WI " + m_workItem.Id + " " + (i));
				if(job != null)
				{
					this.disableJob(job.Id);
				}
				i++;
			}
			while(job != null);
			
			manager.Dispose();

		}


		/// <summary>
		/// Loads the job by id, enables it and saves it. Any failure is swallowed.
		/// </summary>
		protected void enableJob(int iJobId)
		{			
			CJobManager manager = new CJobManager();
			try
			{
				CJob job = manager.GetJob(iJobId);
				manager.Dispose();
				job.SetEnabled(true);
				job.Update();
			}
			catch
			{
			}
		}


		/// <summary>
		/// This mirrors enableJob, with the enabled flag set to false. Errors are swallowed here
		/// too.
		/// </summary>
		protected void disableJob(int iJobId)
		{			
			CJobManager manager = new CJobManager();
			try
			{
				CJob job = manager.GetJob(iJobId);
				manager.Dispose();
				job.SetEnabled(false);
				job.Update();
			}
			catch
			{
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Only sets the disposed flag. Later calls change nothing.
		/// </summary>
		public void Dispose()
		{						
			if(!disposed)
			{
				disposed = true;				
			}
		}

		#endregion
	}
}
