/*
 * Declares the workflow operations a service exposes, taking requests as strings or XmlDocument
 * and returning collections, single records or bool results; it extends IDisposable.
 */
using System;
using System.Xml;
using PrireNor.SOA.EntityManager;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.EntityManager.Services;
using PrireNor.Defs.WFES;


namespace PrireNor.SOA.WorkFlowManager
{
	/// <summary>
	/// This interface represents the complete Workflow API interaction ability
	/// </summary>
	public interface IWokflowSOA:IDisposable
	{
		/// <summary>
		/// The case, activity and event calls take their request as a string, unlike most later
		/// members, which take an XmlDocument.
		/// </summary>
		CProcessStateCollection createCases(string casesInfo);
		
		CProcessStateCollection performActivity(string activityInfo);
		
		CProcessStateCollection setEvents(string eventInfo);
		
		CProcessCollection abortCases(string casesInfo);
        
		/// <summary>
		/// Returns bool while IEntitySOA.cleanTestData, with the same parameter, returns
		/// XmlDocument, so a class implementing both interfaces must implement one explicitly.
		/// </summary>
		bool cleanTestData(XmlDocument caseInfo);
		
		bool evalRule(XmlDocument assertionInfo);
		
		CWorkItemCollection getActivities(XmlDocument activitiesFilters);
		
		XmlDocument getAssignationLog(XmlDocument caseInfo);
		
		CWorkItemCollection getClosedActivities(XmlDocument caseInfo);
	
		CProcessCollection resumeCases(XmlDocument cases);
		
		bool rollbackCase(XmlDocument caseInfo);
	
		CProcessCollection suspendCases(XmlDocument cases);
		
		CApplicationCollection getApplications();
		
		CCategoryCollection getCategories(string applicationName, string cultureName);
		
		CWorkflowClassesCollection getWorkflowClasses(string categoryName);
		
		CWorkItemCollection getEvents(XmlDocument activitiesFilters);
		
		CProcessStateCollection getCases(XmlDocument casesFilters);
		
		/// <summary>
		/// Returns one process-state record rather than a collection.
		/// </summary>
		CProcessStateVO saveActivity(XmlDocument activityInfo);

	}
}
