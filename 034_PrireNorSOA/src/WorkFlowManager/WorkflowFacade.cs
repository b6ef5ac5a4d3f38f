/*
 * Exposes the IWokflowSOA workflow operations by passing each request, given as a string or
 * XmlDocument, to one CWorkflowXmlWrapper built in the constructor and returning its result
 * unchanged. Five operations change cases or activities: createCases, abortCases, performActivity,
 * setEvents and saveActivity. Each first runs InitSOALogger to register the operation cache and
 * mark the logger as an SOA call. Each then calls destroySOALoggerCache in a finally block, so the
 * per-call cache is torn down whether the wrapper returns or throws. Report, lookup, rule and
 * password calls go straight to the wrapper with no logger setup.
 */
using System;
using System.Xml;

using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.Log;

using PrireNor.Defs;
using PrireNor.Cache;

namespace PrireNor.SOA.WorkFlowManager
{
	public class WorkflowFacade: 
		IWokflowSOA
	{
		/// <summary>
		/// Single wrapper shared by every call on this instance; it is created once in the
		/// constructor and never replaced.
		/// </summary>
		private CWorkflowXmlWrapper wf;
		private CSOALogger logger;
		private CSOALogger errorlogger;

		/// <summary>
		/// EntityBuilder.GetAssembly runs before the wrapper is created, so it has always run by
		/// the time any operation reaches the wrapper.
		/// </summary>
		public WorkflowFacade()
		{
			//For return operation Aggreagate values
			EntityBuilder.GetAssembly();
			wf = new CWorkflowXmlWrapper();
		}
		/// <summary>
		/// The operation cache is registered before the logger is fetched, and the flags are only
		/// ever set to 1 here, never cleared. Every call in this class passes isTest false and
		/// isSOA true, so TesterFlag is left as the logger already has it and FlagSOA becomes 1.
		/// </summary>
		private void InitSOALogger(bool isTest, bool isSOA)
		{
			//Inicia los objetos de configuración de logXML
            CCacheManager.RegisterOperationCache();
			
			this.logger = CSOALogger.getSOALogger();
			this.errorlogger = this.logger.ErrorLogger;

			if(isTest)
				this.logger.TesterFlag = 1;
			if(isSOA)
				this.logger.FlagSOA = 1;
		}
		public CProcessStateCollection createCases(string casesInfo)
		{
			
			// InitSOALogger sits inside the try, so destroySOALoggerCache still runs if cache
			// registration or logger setup throws, not only when createProcesses fails.
			try
			{
				this.InitSOALogger(false, true);
				return this.wf.createProcesses(casesInfo);
			}
			finally
			{
				this.wf.destroySOALoggerCache();
			}	
		}

		public CProcessCollection abortCases(string casesInfo)
		{
			try
			{
				this.InitSOALogger(false, true);
				return wf.abortProcesses(casesInfo);
			}
			finally
			{
				this.wf.destroySOALoggerCache();
			}		
		}

		public CProcessStateCollection performActivity(string activityInfo)
		{
			try
			{
				this.InitSOALogger(false, true);
				return wf.doWorkItem(activityInfo);			
			}
			finally
			{
				this.wf.destroySOALoggerCache();
			}		
		}
		public CProcessStateCollection setEvents(string eventInfo)
		{
			try
			{
				this.InitSOALogger(false, true);
				return wf.setEvents(eventInfo);
			}
			finally
			{
				this.wf.destroySOALoggerCache();
			}		
		}

		public CProcessStateVO saveActivity(System.Xml.XmlDocument activityInfo)
		{				
			try
			{
				this.InitSOALogger(false, true);
				
				return wf.saveActivity(activityInfo);
			}
			finally
			{
				this.wf.destroySOALoggerCache();
			}	
		}

		/// <summary>
		/// Runs with no InitSOALogger before it and no destroySOALoggerCache after it; the wrapper
		/// is called directly, as are the report and lookup methods below.
		/// </summary>
		public bool cleanTestData(System.Xml.XmlDocument caseInfo)
		{
			return wf.cleanTestData (caseInfo);
		}

		public bool evalRule (System.Xml.XmlDocument assertionInfo)
		{
			return wf.evalRule(assertionInfo);
		}

        #region Reports

        public CWorkItemCollection getActivities(System.Xml.XmlDocument activitiesFilters)
        {
            return wf.getActivities(activitiesFilters);
        }
        public System.Xml.XmlDocument getAssignationLog(System.Xml.XmlDocument caseInfo)
        {
            return wf.getAssignationLog(caseInfo);
        }
        public CWorkItemCollection getClosedActivities(System.Xml.XmlDocument caseInfo)
        {
            return wf.getClosedActivities(caseInfo);
        }

        /// <summary>
        /// Resume the cases of the SOA request
        /// </summary>
        /// <param name="cases"></param>
        /// <returns></returns>
        public CProcessCollection resumeCases(System.Xml.XmlDocument cases)
        {
            return wf.resumeCases(cases);
        }

		/// <summary>
		/// Cancels a case
		/// </summary>
		/// <param name="caseInfo">XML Document with SOA cancel case request</param>
		public bool rollbackCase(System.Xml.XmlDocument caseInfo)
		{
			return this.wf.rollbackCase(caseInfo);
		}
        /// <summary>
        /// Suspends the cases of the SOA request
        /// </summary>
        /// <param name="cases"></param>
        /// <returns></returns>
        public CProcessCollection suspendCases(System.Xml.XmlDocument cases)
        {
            return wf.suspendCases(cases);
        }

        #endregion



		public CApplicationCollection getApplications()
		{
			return this.wf.getApplications();
		}
		public CCategoryCollection getCategories(string applicationName,string cultureName)
		{
			return this.wf.getCategories(applicationName,cultureName);
		}
		public CWorkflowClassesCollection getWorkflowClasses(string categoryName)
		{
			return this.wf.getWorkflowClasses(categoryName);
		}

		public CWorkItemCollection getEvents(System.Xml.XmlDocument activitiesFilters)
		{
			return wf.getEvents(activitiesFilters);
		}

		public CProcessStateCollection getCases(System.Xml.XmlDocument casesFilters)
		{
			return wf.getCases(casesFilters);
		}

		public bool CheckPassword(string sDomain, string sUserName, string sPassword)
		{
			return this.wf.CheckPassword(sDomain, sUserName, sPassword);
		}
		#region IDisposable Members

		/// <summary>
		/// The class holds nothing of its own to release, so this call does nothing.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
