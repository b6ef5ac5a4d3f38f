using System;
using System.Linq.Expressions;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler.Management;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Settings;
using PrireNor.Defs;
using PrireNor.Scheduler;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Hangfire;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.Scheduler.Framework.Hangfire
{ 
	/// <summary>
	///     Service to manage a Prirenor Scheduler 2.
	/// </summary>
	[DefaultInterfaceImplementation(Type = typeof(IHangfireManager), LifetimeScope = LifetimeScopeType.Singleton)]
	public class HangfireSchManager : ISchedulerAgent, IHangfireManager
	{
		/// <summary>
		/// HasScheduler2 compares against this exact string, so only the value "2" enables this
		/// manager.
		/// </summary>
		private const string SCHEDULER_VERSION_2 = "2";

		/// <summary>
		/// Null means no Hangfire server is running. Start and Stop switch between null and a live
		/// server under Lock.
		/// </summary>
		public BackgroundJobServer BackgroundJobServer { get; private set; }

		private readonly object Lock = new object();

		public ESchedulerState CurrentState { get; private set; } = ESchedulerState.Stopped;

		private readonly ISettingsValueService _settingValue;

		private readonly IPrirenorInfoManager _prirenorInfoManager;

		public HangfireSchManager(ISettingsValueService settingValue, IPrirenorInfoManager prirenorInfoManager)
		{
			_settingValue = settingValue;
			_prirenorInfoManager = prirenorInfoManager;
		}

		/// <summary>
		/// This does nothing unless scheduler version 2 is configured. With EnableScheduleAsWebApp
		/// it starts the full server; otherwise it only initializes Hangfire so the web app can use
		/// it.
		/// </summary>
		public void Run()
		{
			if (HasScheduler2())
			{
				//Initialize the scheduler as a web app.
				var runAsWebApp = _settingValue.GetValidValue("EnableScheduleAsWebApp", false);
				if (runAsWebApp)
				{
					Start();
				}
				else//if not we need to initialize this service to associate with the SchedulerWebApp
				{
					Initialize();
				}
			
			}
		}
        
		///<inheritdoc cref="ISchedulerAgent.Finish"/>
		public void Finish()
		{
			// This mirrors Run: only the web-app mode started a server, so only that mode stops
			// one.
			if (HasScheduler2())
			{
				var runAsWebApp = _settingValue.GetValidValue("EnableScheduleAsWebApp", false);
				if (runAsWebApp)
				{
					// This resolves the singleton IHangfireManager through the locator, so Stop
					// runs on the registered instance.
					var hangfireManagerService = ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireManager>
						.Service;

					hangfireManagerService.Stop();
				}
			}
		}

		///<inheritdoc cref="ISchedulerAgent.HasScheduler2"/>
		public bool HasScheduler2()
		{
			//The scheduler will only be enabled when the PrirenorInfo is in 2
			var schedulerEnabled = _prirenorInfoManager.GetValue(PrirenorInfoKeys.SchedulerVersion);
			// Any value other than exactly "2", including null or blank, disables scheduler 2.
			return !string.IsNullOrWhiteSpace(schedulerEnabled) && schedulerEnabled == SCHEDULER_VERSION_2;
		}
        
		public SchedulerAgentStatus GetStatus(DateTime stadisticsStartDate, DateTime stadisticsEndDate)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Stops the task processing engine.
		/// </summary>
		public bool Pause()
		{
			throw new NotSupportedException();
		}

		public bool Resume()
		{
			throw new NotSupportedException();
		}
        
		public void UpdateSettings(object newValue)
		{
			throw new NotSupportedException();
		}
        
		/// <summary>
		///    Initialize a new scheduler 2.0 instance.
		/// </summary>
		public void Initialize()
		{
			var schedulerInitiat = ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireInitiator>
				.Service;

			schedulerInitiat.Initialize();
		}

		/// <summary>
		///     Start scheduler
		/// </summary>
		public bool Start()
		{
			// The null check and the whole start sequence run under one lock, so a second Start
			// returns without registering jobs twice.
			lock (Lock) // need to be locked so multiple instances(if any) don't try to initiliaze hangfire again
			{
				if (BackgroundJobServer == null) // if it's null that means it's not yet initiated
				{
					// Initialization must come before the server is created and jobs are
					// registered, because both rely on Hangfire being configured.
					Initialize(); // initialize an instance of hangfireInitiator
					ConfigureBackgroundJobServer(); //  start hangfire server
					// Save current jobs in queue (prirenor db) to hangfire jobs
					ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobManager>.Service
						.RegisterCustomJobs();
                    // schedule over the present maintenance jobs
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobManager>.Service
						.RegisterMaintenanceTasks();
					//Configure the refresh of the maintenance task each certain time.
					ConfigureMaintenanceTaskTimer();
				}
			}

			// State becomes Running even when the server already existed.
			CurrentState = ESchedulerState.Running;
			return true;
		}
        
		public bool Stop()
		{
			lock (Lock)
			{
				if (BackgroundJobServer != null)
				{
					// Disposing the server shuts Hangfire's workers down. Setting the field to
					// null afterwards lets a later Start build a new server.
					BackgroundJobServer.Dispose();
					BackgroundJobServer = null;
				}
			}

			CurrentState = ESchedulerState.Stopped;
			return true;
		}

		/// <summary>
		///     Configure Hangfire server
		/// </summary>
		private void ConfigureBackgroundJobServer()
		{
			//Configure the number of workers of the job procesor.
			var workerCount = (int)CSettingsFactory.Settings.GetValue<int>("SchedulerWorkerCount", 0);
			BackgroundJobServerOptions backgroundJobOptions;

			// Zero or a negative setting leaves WorkerCount at Hangfire's own default.
			if (workerCount > 0)
			{
				backgroundJobOptions = new BackgroundJobServerOptions
				{
					WorkerCount = workerCount,
					Queues = QueueManager.Queues,
					SchedulePollingInterval = TimeSpan.FromSeconds(5)
				};
			}
			else
			{
				backgroundJobOptions = new BackgroundJobServerOptions
				{
					Queues = QueueManager.Queues,
					SchedulePollingInterval = TimeSpan.FromSeconds(5)
				};
			}
				
			// important! this is what starting hangfire's server
			BackgroundJobServer = new BackgroundJobServer(backgroundJobOptions);
		}

		/// <summary>
		///     Configura the timer to refresh the maintenance tasks
		/// </summary>
		private void ConfigureMaintenanceTaskTimer()
		{
			// The interval is in hours and defaults to 2. A non-numeric value makes
			// Convert.ToInt32 throw, which aborts Start.
			var refreshInterval = string.IsNullOrEmpty(CSettingsFactory.Settings["RefreshMaintenanceTasksIntervalInHours"])
				? 2
				: Convert.ToInt32(CSettingsFactory.Settings["RefreshMaintenanceTasksIntervalInHours"]);

			// The job is added only when it is missing or its cron differs, so restarts don't
			// rewrite an unchanged schedule.
			if (!HangfireHelper.ExistRecurringJob("MaintenanceTaskTimer"))
			{
				RecurringJob.AddOrUpdate("MaintenanceTaskTimer",
					(IBackgroundJobManager s) => s.RegisterMaintenanceTasks(),
					string.Format("0 */{0} * * *", refreshInterval),
					TimeZoneInfo.Local,
					"default"
				);
			}
			else
			{
				//If the job exist is necesary to compare the cron in order to verify which cron it's actually set
				var storedCron = HangfireHelper.GetRecurringJobCron("MaintenanceTaskTimer");
				var cron = string.Format("0 */{0} * * *", refreshInterval);

				if (storedCron != cron)
				{
					RecurringJob.AddOrUpdate("MaintenanceTaskTimer",
						(IBackgroundJobManager s) => s.RegisterMaintenanceTasks(),
						cron,
						TimeZoneInfo.Local,
						"default"
					);
				}
			}
		}
	}
}
