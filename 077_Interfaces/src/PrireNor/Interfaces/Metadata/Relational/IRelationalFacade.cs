#region Namespaces

using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;
using System.Data;

#endregion

namespace Prirenor.Interfaces.Metadata.Relational
{
    /// <summary>
    /// Relational facade definition
    /// </summary>
    public interface IRelationalFacade
    {
        #region Metadata

        /// <summary>
        /// Validates if the current project is an old project
        /// </summary>
        /// <returns>a boolean flag that indicates if the current project is old or not</returns>
        bool ValidateIfCurrentProjectIsOldProject();

        /// <summary>
        /// Deletes all resource in database
        /// </summary>
        void DeleteAllResources();

        /// <summary>
        /// Exists a form in the database.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        bool ExistFormByGuid(Guid guid);

        #endregion

        #region Multilanguage

        /// <summary>
        /// Saves the state of a language
        /// </summary>
        /// <param name="languageCode">Language code</param>
        /// <param name="state">If a language is enabled</param>
        /// <returns>Language id</returns>
        Guid SaveLanguageState(string languageCode, bool state);

        /// <summary>
        /// Gets all categories with their metadata
        /// </summary>
        /// <returns>List of categories</returns>
        List<PrirenorObject> GetAllCategoriesPrirenorObjects();

        /// <summary>
        /// Gets a prirenor object (category) and its attributes
        /// </summary>
        /// <param name="prirenorTableName">The table name of a category to get </param>
        /// <returns>A prirenor object</returns>
        PrirenorObject GetPrirenorObjectByPrirenorTableName(string prirenorTableName);

        /// <summary>
        /// Get all fields related to a category including his attributes
        /// </summary>
        /// <param name="prirenorTableName">Table name</param>
        /// <param name="attributes">attributes related to a category</param>
        /// <returns>Metadata with his fields</returns>
        PrirenorObjectMetadataLocalization GetPrirenorObjectMetadataLocalization(string prirenorTableName, List<string> attributes);

        /// <summary>
        ///  Get the default resources for the objects in the database installed
        /// </summary>
        /// <returns>Default resources</returns>
        DataTable GetAllDefaultResources();

        /// <summary>
        ///  Get the default resources for the objects with the objeccttype selected in the database installed
        /// </summary>
        /// <param name="catalogObjectType"> Object type</param>
        /// <returns>Default resources for the object type</returns>
        DataTable GetAllDefaultResources(Catalog.Objects catalogObjectType);

        /// <summary>
        /// Gets all localizable object types
        /// </summary>
        /// <returns>Object types datatable</returns>
        DataTable GetLocalizableObjectTypes();

        /// <summary>
        /// Gets all localizable flow element types by subtype
        /// </summary>
        /// <param name="subType">Subtype</param>
        /// <returns>Flow types datatable</returns>
        DataTable GetFlowElementDefaultResourcesBySubType(LocalizableMetadataSubType subType);

        /// <summary>
        /// Gets the localizable data for an object type, element guid and field name
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="guid">Element guid</param>
        /// <param name="fieldName">Field name</param>
        /// <returns>Localizable data datatable</returns>
        DataTable GetLocalizableDataForObjectTypeGuidAndFieldName(Catalog.Objects objectType, Guid guid, string fieldName);
        #endregion

        #region Transactions

        /// <summary>
        /// Begin Phisycal Transaction
        /// </summary> 
        void BeginTransaction();

        /// <summary>
        /// Comit the relational operations
        /// </summary>
        void Commit();

        /// <summary>
        /// RollBack transactions
        /// </summary>
        void Rollback();

        #endregion
        #region Convert
        /// <summary>
        /// Gets Attrib name by Guid
        /// </summary>
        /// <param name="attribGuid"></param>
        /// <returns></returns>
        string GetAttribName(Guid attribGuid);

        /// <summary>
        /// Gets attrib guid by Ien entity and attrib id.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="attrib">Id Attribute</param>
        /// <returns> Guid </returns>
        Guid? GetGuidAttribByIdAndEntityId(int entity, int attrib);

        /// <summary>
        /// Gets attribute Guid by entity name and attrib id
        /// </summary>
        Guid? GetGuidAttribByIdAndEntityName(string entity, int attrib);


        /// <summary>
        /// Gets attribute guid by entity and attribute name
        /// </summary>
        Guid? GetGuidAttribByNameAndEntityName(string entity, string attrib);

        /// <summary>
        /// Gets attrib guid by entitiy id and attrib name
        /// </summary>
        Guid? GetGuidAttribByNameAndEntityId(int entity, string attrib);

        /// <summary>
        /// Gets attrib related guid by  entity id, and related attribs
        /// </summary>
        Guid? GetGuidAttribRelatedByEntityId(int entity, string attribLeft, string attribRight);


        /// <summary>
        /// Gets attrib related by entity name and attributes
        /// </summary>
        Guid? GetGuidAttribRelatedByEntityName(string entity, string attribLeft, string attribRight);
        /// <summary>
        /// Gets scope definition guid by parent guid process
        /// </summary>
        Guid? GetScopeDefinitionGuidByParentProcessGuid(Guid guidParentProces);

        /// <summary>
        /// Gets scope definition guid by parent guid activity
        /// </summary>
        Guid? GetScopeDefinitionGuidByParentTaskGuid(Guid guidParentActivity);

        /// <summary>
        /// Gets scope definition guid, attribute, parent id
        /// </summary>
        Guid? GetScopeDefinitionGuidByParentTaskId(int parentTaskId);


        /// <summary>
        /// Returns a nullable Guid, so callers must handle the case where the task guid resolves to
        /// no workflow guid.
        /// </summary>
        Guid? GetWorkflowGuidFromTaskGuid(Guid taskGuid);

        /// <summary>
        /// Gets a list of task scope definitions from a specific rule
        /// </summary>
        /// <param name="ruleGuid"> rule guid </param>
        /// <returns>List of guids </returns>
        List<Guid> GetTaskScopeDefinitionGuidsByAssociatedRuleGuid(Guid ruleGuid);

        /// <summary>
        /// Retrieve a Guid attribute value by the convert generator relation and the logical value of the object
        /// </summary>
        /// <param name="table">Table name</param>
        /// <param name="intColumn">Integer column name</param>
        /// <param name="guidColumn">Guid column name</param>
        /// <param name="key">Integer key</param>
        /// <returns>Guid key associated to the integer attribute</returns>
        Guid GetGuidById(string table, string intColumn, string guidColumn, int key);
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="intColumn">The int column.</param>
        /// <param name="guidColumn">The guid column.</param>
        /// <param name="guid">The guid.</param>
        int GetIdByGuid(string table, string intColumn, string guidColumn, Guid guid);

        /// <summary>
        /// Finds the parent app entity Guid.
        /// </summary>
        Guid? FindParentAppEntityGuid(Guid entityGuid);

        /// <summary>
        /// Finds the Guid workflow and Guid Application from WFClass for a specific workflow.
        /// </summary>
        /// <returns>DataTable with two column, first with name "GuidWorkflow" and the second with name "GuidApplication"
        /// in this order</returns>
        DataTable FindGuidWorkflowWFClassApplication();

        /// <summary>
        /// Gets the name and Id reference From a Integer Reference
        /// </summary>
        Tuple<int, string> GetObjName(Guid reference);

        /// <summary>
        /// Gets a list of task scope definitions from a specific rule in batch
        /// </summary>
        /// <returns>Dictionary of rule guids and list of guids </returns>
        Dictionary<Guid, List<Guid>> GetTaskScopeDefinitionGuidsByAssociatedRuleGuidInBatch();

        /// <summary>
        /// Looks the task up by name inside one workflow and returns a nullable Guid; callers must
        /// handle the case where no task guid is found.
        /// </summary>
        Guid? GetGuidTaskFromGuidWorkflowAndTaskName(Guid workflow, string taskName);

        /// <summary>
        /// Unlike the other id lookups here, which take an int, this one takes a long task id.
        /// </summary>
        Guid? GetGuidTaskFromIdTask(long idTask);
        #endregion
    }
}
