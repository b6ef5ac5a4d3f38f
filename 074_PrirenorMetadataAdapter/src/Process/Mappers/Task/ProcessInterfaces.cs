/*
 * Declares the internal contracts for two directions of work: mapping process metadata catalog
 * objects and their JSON content onto relational entities, and loading relational rows back into
 * objects keyed by Guid. It also declares contracts for producing merge and delete script text, in
 * matching SQL Server and Oracle sets. Most mapping contracts return void and fill a relational
 * object the caller passes in. The file holds no implementations, so it fixes no call order
 * between these contracts. Interfaces without an access modifier here are internal to the
 * assembly. IProcessesDataServices is the exception and is public.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    /// <summary>
    /// Writes overridable task properties onto an existing TaskRelational and returns nothing.
    /// </summary>
    interface ITaskOverridablePropertiesToRelationalMapper
    {
        void Map(TaskRelational taskRelational, Common.IJsonObject jsonObject);
        /// <summary>
        /// This overload also takes an IOverwritePropertiesUtil, so the caller can supply that
        /// helper instead of leaving it to the implementation.
        /// </summary>
        void Map(TaskRelational taskRelational, Common.IJsonObject jsonObject, FlowElement.OverridableProperties.IOverwritePropertiesUtil overridablePropertiesUtil);
    }
}

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    interface IArtifactToRelationalMapper
    {
        /// <summary>
        /// Receives a single artifact catalog object together with the full catalog map keyed by
        /// Guid.
        /// </summary>
        void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject artifactCatalog, Common.IJsonObject jsonObject, Dictionary<Guid, Prirenor.Metadata.Process.Catalog.MetaDataCatalogObject> catalogObjects);
    }
}

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    interface ICatalogObjectBuilder
    {
        /// <summary>
        /// Converts the content string of a change set into a MetadataObjectAdapter. This is the
        /// only member in the file that takes raw text as input.
        /// </summary>
        MetadataObjectAdapter MapChangeSetToCatalogObject(string objContent);
    }
}

namespace Prirenor.Metadata.Adapter.Process.Process
{
    interface IProcessModelerVersionFinder
    {
        /// <summary>
        /// Returns the version as a string, with no parameters, so the value must come from the
        /// implementation's own state or environment.
        /// </summary>
        string GetProcessModelerVersion();
    }


    interface IProcessOverridablePropertiesToRelationalMapper
    {
        /// <summary>
        /// Writes process overridable properties from their catalog object and JSON onto a
        /// WorkflowRelational that the caller already holds.
        /// </summary>
        void BuildCatalogObjectToRelational(WorkflowRelational workflowRelational, ProcessOverridablePropertiesCatalog processOverridablePropertiesCatalog, Common.IJsonObject jsonObject);
    }

    interface IProcessToRelationalMapper
    {
        void BuildCatalogObjectToRelational(WorkflowRelational workflowRelational, ProcessCatalog processCatalog, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.Mappers.Workflow
{
    interface IWorkflowConcreteMapper
    {
        /// <summary>
        /// Has the same shape as the specific workflow mappers, but takes the base
        /// MetaDataCatalogObject. One signature can therefore serve several catalog kinds.
        /// </summary>
        void Map(WorkflowRelational workflowRelational, MetaDataCatalogObject metadataCatalogObject, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    interface ITransitionConcreteMapper
    {
        /// <summary>
        /// Takes a map of process catalog objects keyed by Guid, beside the transition's own
        /// catalog object.
        /// </summary>
        void Map(TransitionRelational transitionRelational, MetaDataCatalogObject metadataCatalogObject, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata
{
    interface IDataRowRelationalObjectMapper
    {
        /// <summary>
        /// The generic constraint limits targets to IRelationalObject. Column values from the
        /// DataRow are written into the instance passed in, not into a new one.
        /// </summary>
        void Map<T>(DataRow dataRow, T relationalObject) where T : IRelationalObject;
    }

    interface IRelationalDataLoader
    {
        /// <summary>
        /// The input groups Guids under string keys. The result is one flat map from Guid to
        /// relational object across all groups.
        /// </summary>
        Dictionary<Guid, IRelationalObject> Load(Dictionary<string, List<Guid>> tablesToLoad);
    }

    interface IRelationalDataTableLoader
    {
        /// <summary>
        /// Loads the objects of one relational Type for the given Guids. This is the per-table step
        /// behind the grouped load above.
        /// </summary>
        Dictionary<Guid, IRelationalObject> Load(Type relationalType, List<Guid> guids);
    }

    /// <summary>
    /// Public, unlike the rest of the file. Runs a query string and returns the rows as a DataTable
    /// under the given table name.
    /// </summary>
    public interface IProcessesDataServices
    {
        DataTable Query(string query, string tableName);
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    interface ITableColumnsMapping
    {
        /// <summary>
        /// Returns pairs of string names for a table's columns.
        /// </summary>
        Dictionary<string, string> GetMapping();
        /// <summary>
        /// Lists the columns treated as identity columns for the table.
        /// </summary>
        List<string> GetIdentityColumns();
        /// <summary>
        /// Alias columns are kept apart from the main mapping and returned as their own string map.
        /// </summary>
        Dictionary<string, string> GetAliasColumns();
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    interface ISpecificRelationalDataLoader
    {
        /// <summary>
        /// Turns an already-queried DataTable into relational objects keyed by Guid, with no query
        /// step of its own.
        /// </summary>
        Dictionary<Guid, IRelationalObject> Load(DataTable relationalData);
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    interface IQueryGenerator
    {
        /// <summary>
        /// Builds the query text that loads the rows for the given Guids.
        /// </summary>
        string GetLoadQuery(List<Guid> guids);
    }
    interface ISelectGenerator
    {
        /// <summary>
        /// Each tuple pairs a relational Type with a string, and the whole list yields one select
        /// statement.
        /// </summary>
        string Generate(List<Tuple<Type, string>> tableSources);
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle
{
    interface IOracleDeleteScriptGenerator
    {
        /// <summary>
        /// Produces the delete script for data tied to one task Guid.
        /// </summary>
        string GetTaskAssociatedDataDeleteScript(Guid guid);
        string GetFunctionalAreaPositionDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
    }

    interface IGenericOracleDelete
    {
        /// <summary>
        /// The simplest delete: one table, with the Guid matched on the named column.
        /// </summary>
        string GetDeleteScript(string tableName, string guidName, Guid guid);
        /// <summary>
        /// Takes a principal table, its dependent tables and a field name, in addition to the Guid
        /// column and value.
        /// </summary>
        string GetDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
        /// <summary>
        /// Has the same parameters as the overload above but its own method name, so callers pick
        /// the behaviour that also handles dependent tables explicitly.
        /// </summary>
        string GetDeleteWithDependencesScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
    }

    interface IGenericOracleMerge
    {
        /// <summary>
        /// Builds merge script text for one relational object. The caller supplies the Guid, table
        /// name and Guid column, so they are not read from the object.
        /// </summary>
        string GetMergeScript<T>(T objectRelational, Guid objectGuid, string tableName, string guidName) where T : IRelationalObject;
    }
}

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql
{
    /// <summary>
    /// Mirrors the Oracle delete generator signature for signature. Callers can switch between the
    /// two sets without changing their arguments.
    /// </summary>
    interface ISqlDeleteScriptGenerator
    {
        string GetTaskAssociatedDataDeleteScript(Guid guid);
        string GetFunctionalAreaPositionDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
    }

    interface IGenericSqlDelete
    {
        string GetDeleteScript(string tableName, string guidName, Guid guid);
        string GetDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
        string GetDeleteWithDependencesScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid);
    }

    interface IGenericSqlMerge
    {
        string GetMergeScript<T>(T objectRelational, Guid objectGuid, string tableName, string guidName) where T : IRelationalObject;
    }
}

namespace Prirenor.Metadata.Adapter.Process.ProcessClass
{
    interface IProcessClassToRelationalMapper
    {
        void BuildCatalogObjectToRelational(WfClassRelational wfClassRelational, ProcessClassCatalog processClassCatalog, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.ProcessClass
{
    interface IProcessClassWfConfigToRelationalMapper
    {
        /// <summary>
        /// Unlike most mappers here, this one both takes and returns a WfConfigRelational, so
        /// callers can chain on the returned instance.
        /// </summary>
        WfConfigRelational BuildProcessClassCatalogObjectToWfConfigRelational(WfConfigRelational relationalObject, MetaDataCatalogObject metadataObjectAdapter, Common.IJsonObject processClassJsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.ProcessEntityRelation
{
    interface IProcessEntityRelationToRelationalMapper
    {
        void BuildCatalogObjectToRelational(BaWfClassEntityRelational wfClassEntityRelational, Prirenor.Metadata.Process.Catalog.ProcessEntityRelation processEntityRelationCatalog, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IMultiInstanceLoopCharacteristicsToRelationalObjectMapper
    {
        void Load(TaskRelational taskRelational, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IMultiInstancePropertiesToRelationalObjectMapper
    {
        void Load(TaskRelational taskRelational, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IGroupByAttributesXPathToRelationalObjectMapper
    {
        void Load(TaskRelational taskRelational, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface ISubProcessRuntimePropertiesToRelationalObject
    {
        void Load(TaskRelational taskRelational, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IMutliInstancePropertyContainer
    {
        /// <summary>
        /// A settable list of Guids for properties to be deleted. The setter lets a caller replace
        /// the whole list.
        /// </summary>
        List<Guid> PropertiesToDelete { get; set; }
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IAsynchronousBehaviorToRelationalObject
    {
        void Load(TaskRelational taskRelational, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IMultiInstancePropertiesHandler
    {
        /// <summary>
        /// Records on the container which elements of the task are to be deleted. It returns
        /// nothing.
        /// </summary>
        void AddElementsToDelete(TaskRelational taskRelational);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    interface IGroupByXpathsContainer
    {
        /// <summary>
        /// Holds the Guids of group-by XPaths queued for deletion, in the same way as the
        /// multi-instance property list.
        /// </summary>
        List<Guid> XpathsToDelete { get; set; }
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowToRelationalMapper
    {
        void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, Common.IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> catalogObjects);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowBasicInfoMapper
    {
        /// <summary>
        /// Takes the parameters in a different order from the other sequence-flow mappers: the
        /// catalog object and JSON first, then the TransitionRelational last.
        /// </summary>
        void BuildCatalogObjectToRelational(MetaDataCatalogObject transitionCatalog, Common.IJsonObject transitionJsonObject, TransitionRelational transitionRelational);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowBasicPropertiesToRelationalMapper
    {
        /// <summary>
        /// Copies between two relational objects only, with no catalog object or JSON involved.
        /// </summary>
        void Map(TransitionRelational transitionRelational, TransitionConditionRelational transitionConditionRelational);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowCatalogReferenceMapper
    {
        /// <summary>
        /// The nullable int result lets an implementation return no task id for the named
        /// reference.
        /// </summary>
        int? GetTaskId(Common.IJsonObject jsonObject, string referenceName);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowConditionTypeMapper
    {
        void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, Common.IJsonObject jsonObject);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowSourceReferenceMapper
    {
        /// <summary>
        /// Resolves a transition's source using the map of flow element catalog objects keyed by
        /// Guid.
        /// </summary>
        void MapSourceReference(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, Common.IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects);
    }
}

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    interface ISequenceFlowTransitionTypeMapper
    {
        void MapTransitionType(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, Common.IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects);
    }
}

namespace Prirenor.Metadata.Adapter.Process.Milestone
{
    interface IMilestoneToRelationalMapper
    {
        void BuildCatalogObjectToRelational(PhaseRelational phaseRelational, MilestoneCatalog milestoneCatalog, Common.IJsonObject jsonObject);
    }

    interface IPhaseTypeMapper
    {
        /// <summary>
        /// Maps a phase type name to a nullable int code. Null is a possible result, so callers
        /// must handle it.
        /// </summary>
        int? GetPhaseTypeFromString(string phaseTypeName);
    }
}
