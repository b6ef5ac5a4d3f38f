/*
 * Exposes the IWokflowSOA workflow operations through a ServicedComponent, so the class can be
 * hosted by COM+ Enterprise Services. Each call is passed to one CWorkflowXmlWrapper created in
 * the constructor. createCases, abortCases, performActivity, setEvents and saveActivity place the
 * wrapper call between InitSOALogger and destroySOALoggerCache, the latter in a finally block. The
 * remaining methods call the wrapper directly. Disposal comes from ServicedComponent, since the
 * class declares no Dispose of its own.
 */
using System.Xml;
using System.EnterpriseServices;

using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.Log;

using PrireNor.Defs;
using PrireNor.Cache;

namespace PrireNor.SOA.WorkFlowManager
{
	public class WorkflowServerFacade: 
		ServicedComponent,
		IWokflowSOA
	{
		/// <summary>
		/// Created once per component instance; every operation goes through this one object.
		/// </summary>
		private CWorkflowXmlWrapper wf;
		private CSOALogger logger;
		private CSOALogger errorlogger;

		/// <summary>
		/// Only builds the wrapper; no other setup happens before the first call.
		/// </summary>
		public WorkflowServerFacade()
		{
			wf = new CWorkflowXmlWrapper();
		}
		/// <summary>
		/// Registers the operation cache first, then fetches the SOA logger and keeps its
		/// ErrorLogger. With the (false, true) arguments used by every caller, FlagSOA is set to 1
		/// and TesterFlag is not touched; neither flag is reset to 0 here.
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
			
			// Because InitSOALogger runs inside the try, the finally cleanup also runs when the
			// setup itself throws.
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
		/// Runs without InitSOALogger or destroySOALoggerCache around the wrapper call; the report
		/// and lookup methods below do the same.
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
	}
}
