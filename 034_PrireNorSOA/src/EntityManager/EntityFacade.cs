using System;
using System.Xml;

using PrireNor.Cache;
using PrireNor.PALII;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Services;
using System.EnterpriseServices;

namespace PrireNor.SOA.EntityManager
{
	/// <summary>
	/// 	Allows access to prirenor entities
	/// </summary>
	public class EntityFacade : IEntitySOA
	{
		#region Constructors
		
		public EntityFacade()
		{
		}
		#endregion

		#region Interface impl

		/// <summary>
		/// Returns the case entities and documents
		/// </summary>
		/// <param name="entitiesInfo"></param>
		/// <returns></returns>
		public string GetEntities(string entitiesInfo)
		{
			// The try opens before initSOALogger so destroySOALogger also runs if registration
			// itself throws, leaving no operation cache or SOA log entries behind for the next
			// call on the thread.
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.GetEntities(entitiesInfo, null);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Returns the case entities with documents using a predefined schema
		/// </summary>
		/// <param name="entitiesInfo" type="string">
		///     <para>
		///         Query parameters
		///     </para>
		/// </param>
		/// <param name="schema" type="string">
		///     <para>
		///         Query shema
		///     </para>
		/// </param>
		/// <returns>
		///     <para>
		///         Xml string with the information
		///     </para>
		/// </returns>
		public string GetEntities(string entitiesInfo, string schema)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.GetEntities(entitiesInfo, schema);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Gets all entities in the scope of a processState.
		/// </summary>
		/// <param name="idCase">Process state (idCase)</param>
		/// <param name="includeFileData">True if the attached files must be included. False to not include documents.</param>
		/// <param name="xsd">Custom xml schema. null to use the default</param>
		/// <returns></returns>
		public XmlDocument GetScopeEntities(int idCase, bool includeFileData, XmlDocument xsd)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.GetScopeEntities(idCase, includeFileData, xsd);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Same as GetScopeEntities, but scoped by work item; the id is a long, unlike the int case
		/// id.
		/// </summary>
		public XmlDocument GetWIScopeEntities(long idWorkitem, bool includeFileData, XmlDocument xsd)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.GetWIScopeEntities(idWorkitem, includeFileData, xsd);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Resolves a list of XPaths against case data and returns the results as one XmlDocument.
		/// </summary>
		public XmlDocument getCaseDataUsingXPaths(XmlDocument xml)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.GetCaseDataUsingXPath(xml);
			}
			finally
			{
				destroySOALogger();
			}
		}
		
		#endregion Interface impl
		#region Cases
		#region IAutomator implementation
		#region IEntitySOA implementation

		/// <summary>
		/// Deletes all information for a process state
		/// </summary>
		/// <param name="testCaseInfo"></param>
		/// <returns></returns>
		public XmlDocument cleanTestData(XmlDocument testCaseInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.cleanTestData(testCaseInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Gets the history of a process state using task information
		/// </summary>
		public XmlDocument getCaseLog(XmlDocument caseInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.getCaseLog(caseInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Gets the form change history for the case described in caseInfo.
		/// </summary>
		public XmlDocument getEntityFormLog(XmlDocument caseInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.getEntityFormLog(caseInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}

		/// <summary>
		/// Gets the history of entity changes using task information
		/// </summary>
		/// <param name="caseInfo"></param>
		/// <returns></returns>
		public XmlDocument getEntityLog(XmlDocument caseInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.getEntityLog(caseInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}
		#endregion IEntitySOA implementation
		#endregion Cases
        #endregion IAutomator implementation




		/// <summary>
		/// Saves Entity.
		/// </summary>
		/// <param name="entityInfo"></param>
		/// <returns></returns>
		public string SaveEntity(string entityInfo, object oKey)
		{
			try
			{
				initSOALogger();
				// The overload with a key returns an XmlDocument, so OuterXml turns it into a
				// string; the overload without a key already returns a string.
				return CEntityXmlWrapper.SaveEntity(entityInfo, oKey).OuterXml;
			}
			finally
			{
				destroySOALogger();
			}
		}

		public string SaveEntity(string entityInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.SaveEntity(entityInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}

        /// <summary>
        /// This method gets the schema of a specific entity.
        /// </summary>
        /// <param name="entityName">Name of the entity</param>
        public string GetEntitySchema(string entityName)
        {
            try
            {
                initSOALogger();
                return CEntityXmlWrapper.GetEntitySchema(entityName);
            }
            finally
            {
                destroySOALogger();
            }
        }

		/// <summary>
		/// This method calls the replication of data in some entities
		/// </summary>
		/// <param name="entityName">Entity name</param>
		public void ReplicateEntity(string entityName)
		{
            try
            {
                initSOALogger();
			    CEntityXmlWrapper.ReplicateEntity(entityName);
            }
            finally
            {
                destroySOALogger();
            }
		}

		/// <summary>
		/// Replicates data for every entity, not one named entity.
		/// </summary>
		public void ReplicateAll()
		{
            try
            {
                initSOALogger();
			    CEntityXmlWrapper.ReplicateAll();
            }
            finally
            {
                destroySOALogger();
            }
		}

        /// <summary>
        /// Creates a user from the XML in entityInfo and returns the wrapper's result as a string.
        /// </summary>
        public string CreateUser(string entityInfo)
        {
			try
			{
                initSOALogger();
				return CEntityXmlWrapper.CreateUser(entityInfo);
			}
			finally
			{
                destroySOALogger();
			}
        }

        #region IDisposable Members

        /// <summary>
        /// The facade holds no resources; cache and logger state is released per call in
        /// destroySOALogger.
        /// </summary>
        public void Dispose()
        {
            // do nothing
        }

        #endregion

		/// <summary>
		/// Registers a per-operation cache and marks the SOA logger for this call; every public
		/// operation pairs it with destroySOALogger in a finally block.
		/// </summary>
		private void initSOALogger()
		{
			CCacheManager.RegisterOperationCache();
			// The logger is fetched after the operation cache is registered, so it belongs to this
			// operation's cache rather than an earlier one.
			CSOALogger log = CSOALogger.getSOALogger();
			// The error logger is read but never kept; only the read itself happens here.
			CSOALogger Logger = log.ErrorLogger;
			// FlagSOA set to 1 marks the logger as running inside an SOA call for the rest of the
			// operation.
			log.FlagSOA = 1;
		}

		/// <summary>
		/// Undoes initSOALogger: unregisters the operation cache, then removes the two SLOG entries
		/// from whatever OperationCache remains current.
		/// </summary>
		private void destroySOALogger()
		{
            // Unregistering comes before the SLOG removals, so those removals act on the cache
            // that is current afterwards, not on the one just unregistered.
            CCacheManager.UnregisterOperationCache();
			((CCacheManagerBase)CCacheManager.OperationCache).Remove("SLOG", "1");
			((CCacheManagerBase)CCacheManager.OperationCache).Remove("SLOG", "2");
		}

	}

	/// <summary>
	/// COM+ serviced variant of the facade. Only the save, replicate and create-user operations set
	/// up and tear down the operation cache and SOA logger here; every read operation calls the
	/// wrapper directly.
	/// </summary>
	public class EntityServerFacade : ServicedComponent, IEntitySOA
	{
		public EntityServerFacade()
		{
		}
	
		#region Public Methods
		/// <summary>
		/// Calls the static method GetEntities found in the class CEntityXmlWrapper .
		/// Returns the case entities and documents
		/// </summary>
		/// <param name="sentitiesInfo">Entities and idActivity used to filter the request</param>
		/// <returns>Xml that represents the entities</returns> 
		public string GetEntities(string sentitiesInfo)         
		{
			// No initSOALogger here, so this call runs without an operation cache or SOA log flag,
			// unlike EntityFacade.GetEntities.
			return CEntityXmlWrapper.GetEntities(sentitiesInfo, null);
		}
		

		public string GetEntities(string entitiesInfo, string schema)
		{
			return CEntityXmlWrapper.GetEntities(entitiesInfo, schema);
		}

        /// <summary>
        /// Gets the entities in scope for a process state. Will call the static method GetScopeEntities
        /// in the class CEntityXmlWrapper
        /// </summary>
        /// <param name="idCase">Process state (idCase)</param>
        /// <param name="includeFileData">True if the method must include attached documents, False if it will not include</param>
        /// <param name="xsd">Xml that represents a custom xsd. If it is null then the method will use the default XSD</param>
        /// <returns></returns>
		public XmlDocument GetScopeEntities(int idCase, bool includeFileData, XmlDocument xsd)
		{
			return CEntityXmlWrapper.GetScopeEntities(idCase, includeFileData, xsd);
		}

		public XmlDocument GetWIScopeEntities(long idWorkitem, bool includeFileData, XmlDocument xsd)
		{
			return CEntityXmlWrapper.GetWIScopeEntities(idWorkitem, includeFileData, xsd);
		}

		/// <summary>
		/// Gets information from process given a list of XPATH
		/// </summary>
		/// <returns></returns>
		public XmlDocument getCaseDataUsingXPaths(XmlDocument xml)
		{
			return CEntityXmlWrapper.GetCaseDataUsingXPath(xml);
		}

		#endregion Public Methods

		#region IAutomationInterface implementation
		#region IEntitySOA implementation
		/// <summary>
		/// Deletes all the information about a process state
		/// </summary>
		/// <param name="testCaseInfo">XML that represents the idCase to remove</param>
		/// <returns></returns>
		public XmlDocument cleanTestData(XmlDocument testCaseInfo)
        {
			return CEntityXmlWrapper.cleanTestData(testCaseInfo);
		}

		/// <summary>
		/// Gets the history of a process state using task information
		/// </summary>
		public XmlDocument getCaseLog(XmlDocument caseInfo)
        {
			return CEntityXmlWrapper.getCaseLog(caseInfo);
		}

		public XmlDocument getEntityFormLog(XmlDocument caseInfo)
        {
			return CEntityXmlWrapper.getEntityFormLog(caseInfo);
		}

		/// <summary>
		/// Gets the history of entity changes using task information
		/// </summary>
		/// <param name="caseInfo"></param>
		/// <returns></returns>
		public XmlDocument getEntityLog(XmlDocument caseInfo)
        {
			return CEntityXmlWrapper.getEntityLog(caseInfo);
		}
		#endregion IEntitySOA implementation

		public string SaveEntity(string entityInfo, object oKey)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.SaveEntity(entityInfo, oKey).OuterXml;
			}
			finally
			{
				destroySOALogger();
			}
		}

		public string SaveEntity(string entityInfo)
		{
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.SaveEntity(entityInfo);
			}
			finally
			{
				destroySOALogger();
			}
		}

        /// <summary>
        /// Runs without the operation cache or SOA logger, unlike EntityFacade.GetEntitySchema.
        /// </summary>
        public string GetEntitySchema(string entityName)
        {
            return CEntityXmlWrapper.GetEntitySchema(entityName);
        }

		/// <summary>
		/// This method calls the replication of data in some entities
		/// </summary>
		/// <param name="entityName">Entity name</param>
		public void ReplicateEntity(string entityName)
		{
			try
			{
				initSOALogger();
				CEntityXmlWrapper.ReplicateEntity(entityName);
			}
			finally
			{
				destroySOALogger();
			}
		}

		public void ReplicateAll()
		{
			try
			{
				initSOALogger();
				CEntityXmlWrapper.ReplicateAll();
			}
			finally
			{
				destroySOALogger();
			}
		}

        public string CreateUser(string userInfo)
        {
			try
			{
				initSOALogger();
				return CEntityXmlWrapper.CreateUser(userInfo);
			}
			finally
			{
				destroySOALogger();
			}
        }
        #endregion IAutomationInterface implementation
		
		#region SOA Log methods

		/// <summary>
		/// Same cache and logger setup as EntityFacade.initSOALogger; the two must stay in step.
		/// </summary>
		private void initSOALogger()
		{
			CCacheManager.RegisterOperationCache();
			CSOALogger log = CSOALogger.getSOALogger();
			CSOALogger Logger = log.ErrorLogger;
			log.FlagSOA = 1;
		}

		/// <summary>
		/// Same teardown as EntityFacade.destroySOALogger, with the same order of unregister then
		/// remove.
		/// </summary>
		private void destroySOALogger()
		{
			CCacheManager.UnregisterOperationCache();
			((CCacheManagerBase)CCacheManager.OperationCache).Remove("SLOG", "1");
			((CCacheManagerBase)CCacheManager.OperationCache).Remove("SLOG", "2");
		}
		#endregion SOA Log methods		
	}

	#region Depracated class
	/// <summary>
	/// This class is deprecated, only exist for backward compatibility
	/// </summary>
	public class XMLHelper
	{
		public XMLHelper()
		{
		}

		/// <summary>
		/// Every string method of this class returns a fixed not-supported message instead of data,
		/// so callers get that text back as if it were XML.
		/// </summary>
		public static string getActivityData(int idCase, int idTask, string xsd, string xsl) 
		{
			return "Method not supported - Use CEntityXmlHelper";
		}
		public static string getCaseData(int idCase,string XPath, string xsd, string xsl)
		{
			return "Method not supported - Use CEntityXmlHelper";
		}
		public static string getEntityData(string sXmlEntitiesInfo, string sXmlSchema)
		{
			return "Method not supported - Use CEntityXmlHelper";
		}
		public static string getEntitySchema(string sEntityName, bool bIncludeRelEntities, bool includeFacts)
		{
			return "Method not supported - Use CEntityXmlHelper";
		}

        public static string getEntitySchema(string sEntityName, string schemaName)
        {
            return "Method not supported - Use CEntityXmlHelper";
        }

        /// <summary>
        /// Does nothing and returns nothing, so a caller gets no sign that the data was not saved.
        /// </summary>
        public static void saveCaseData(int idCase, string sEntityInfo, bool bIgnoreKeyorBusinessKey)
        {
        }


		public static string saveEntitiesData(string sEntityInfo)
		{
			return "Method not supported - Use CEntityXmlHelper";
		}
		public static string transformXml(string xml,string xsl)
		{
			return "Method not supported - Use CEntityXmlHelper";
		}
	}

	#endregion
}
