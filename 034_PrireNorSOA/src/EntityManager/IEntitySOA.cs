using System;
using System.Xml;
using PrireNor.SOA.EntityManager;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.EntityManager.Services;


namespace PrireNor.SOA.EntityManager
{
	/// <summary>
	/// This interface represents the complete entity processor
	/// </summary>
	public interface IEntitySOA : IDisposable
	{
		/// <summary>
		/// Gets entities using an xml filter. Method deprecated
		/// </summary>
		/// <param name="entitiesInfo"><![CDATA[XML with parameters like: 
		/// <Data>
		///		<Activity IdActivity="16" CaseNumber="" idCase="23">
		///		  <Entity Name="documentos_sop" Xpath="documentos_sop">
		///		   <Fields>
		///			 <Field Name="idSolicitante" Xpath="documentos_sop/sopId" />
		///			 <Field Name="idDoc" Xpath="documentos_sop/idDocumento" />
		///			 <Field Name="MYDRAW" Xpath="archivos/text()" />
		///		   </Fields>
		///		   <Images>
		///			 <Field Xpath="archivos" TypeFilter="TIFF_AND_XML" />
		///		   </Images>
		///		  </Entity>
		///		</Activity>
		///	</Data>]]></param>
		/// <returns>Xml that represents an entity</returns> 
		string GetEntities(string entitiesInfo);
		
		/// <summary>
		/// Gets the case entities and documents using an Xml filter to define the schema to be used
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
		///     Xml that represents the case entities
		/// </returns>
		string GetEntities(string entitiesInfo, string schema);
		
		
		/// <summary>
		/// Saves an entity using an xml filter that describes the XML object desired to be persisted
		/// </summary>
		/// <param name="entityInfo">XML object to persist</param>
		/// <returns>XmlDocument Instance with the entity's key</returns> 
		string SaveEntity(string entityInfo);

		/// <summary>
		/// Saves an entity using an xml filter that describes the XML object desired to be persisted
		/// </summary>
		/// <param name="entityInfo">XML object to persist</param>
		/// <returns>XmlDocument Instance with the entity's key</returns> 
		string SaveEntity(string entityInfo, object oEntityKey);

        ///<summary>
        /// This method gets the schema of a specific entity.
        /// </summary>
        /// <param name="entityName">Name of the entity</param>
        /// <returns></returns>
        string GetEntitySchema(string entityName);

		/// <summary>
		/// Creates a user from an XML description and returns the result as a string.
		/// </summary>
		string CreateUser(string userInfo);

		/// <summary>
		/// Returns the Xml of all entities in scope of a process state
		/// </summary>
		/// <param name="idCase">Process state (idCase)</param>
		/// <param name="includeFileData">True if it must include the file data as base64</param>
		/// <param name="xsd">The Xml with the schema customization. If null the method will use the default schema.</param>
		/// <returns></returns>
		XmlDocument GetScopeEntities(int idCase, bool includeFileData, XmlDocument xsd);
		
		/// <summary>
		/// Returns the Xml of all entities in scope of a work item
		/// </summary>
		/// <param name="idWorkitem">Work item id</param>
		/// <param name="includeFileData">True if it must include the file data as base64</param>
		/// <param name="xsd">The Xml with the schema customization. If null the method will use the default schema.</param>
		/// <returns></returns>
		XmlDocument GetWIScopeEntities(long idWorkitem, bool includeFileData, XmlDocument xsd);
		
		/// <summary>
		/// Takes an XmlDocument listing XPaths and returns the case data they select.
		/// </summary>
		XmlDocument getCaseDataUsingXPaths(XmlDocument xml);
		
		/// <summary>
		/// Deletes all information for a process state
		/// </summary>
		/// <param name="testCaseInfo"></param>
		XmlDocument cleanTestData(XmlDocument testCaseInfo);
		
		/// <summary>
		/// Gets the history of a process state using task information
		/// </summary>
		/// <param name="caseInfo"></param>
		/// <returns>xmlDocument</returns>
		XmlDocument getCaseLog(XmlDocument caseInfo);
		
		/// <summary>
		/// Returns the form change history for the case described in caseInfo.
		/// </summary>
		XmlDocument getEntityFormLog(XmlDocument caseInfo);
		
		/// <summary>
		/// Gets the history of entity changes using task information
		/// </summary>
		/// <param name="caseInfo"></param>
		/// <returns>xmlDocument</returns>
		XmlDocument getEntityLog(XmlDocument caseInfo);

		/// <summary>
		/// Replicates the data of the named entity.
		/// </summary>
		void ReplicateEntity(string entityName);
		
		/// <summary>
		/// Replicates data for every entity in one call.
		/// </summary>
		void ReplicateAll();

	}
}
