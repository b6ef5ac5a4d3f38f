/*
 * Fills the columns shared by flow element rows. Phase and functional area come from the swim
 * lanes. The task id and its parent workflow id are looked up from catalog GUIDs. Names and a
 * plain-text description follow, then a fixed set of defaults. The catalog object must carry both
 * Id and ParentId, since .Value is read on each. Type-specific mappers, such as the gateway
 * runtime mapper, run after this one and add their own fields on top.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class TaskBasicPropertiesJsonObjectToRelationalMapper : ITaskBasicPropertiesJsonObjectToRelationalMapper
    {
        private readonly IHtmlParser _htmlParser;
        private readonly IRelationGuidId _relationGuidId;
        private readonly ISwimLanesMapper _swimLanesMapper;

        public TaskBasicPropertiesJsonObjectToRelationalMapper(IHtmlParser htmlParser, IRelationGuidId relationGuidId, ISwimLanesMapper swimLanesMapper)
        {
            _htmlParser = htmlParser;
            _relationGuidId = relationGuidId;
            _swimLanesMapper = swimLanesMapper;
        }

        public void BuildFlowElementCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject)
        {
            _swimLanesMapper.GetIdPhase(taskRelational, jsonObject);
            _swimLanesMapper.GetIdFunctionalArea(taskRelational, jsonObject);
            // GetId turns the catalog GUID into the integer key of the Task table; the parent GUID
            // goes through the Workflow table the same way.
            taskRelational.idTask = _relationGuidId.GetId(flowElementCatalog.Id.Value, TableType.Task);
            taskRelational.idWorkflow = _relationGuidId.GetId(flowElementCatalog.ParentId.Value, TableType.Workflow);
            taskRelational.tskName = flowElementCatalog.CatalogName;
            taskRelational.tskDisplayName = jsonObject.GetPropertyValue<string>("displayName");
            // With HtmlParser, a null or empty description becomes an empty string, so the Length
            // check below never sees null.
            taskRelational.tskDescription = _htmlParser.GetPlainText(jsonObject.GetPropertyValue<string>("description"));
            // Text longer than 4000 characters is cut to its first 3999. For example, 4500
            // characters become 3999, while exactly 4000 are kept whole.
            if (taskRelational.tskDescription.Length > 4000)
            {
                taskRelational.tskDescription = taskRelational.tskDescription.Substring(0, 3999);
            }
            taskRelational.guidTask = flowElementCatalog.Id.Value;
            // Duration, priority, cost and timer duration start at zero and the boolean flags at
            // false. The subprocess type and both mapping types are set to fixed codes.
            taskRelational.tskDuration = 0;
            taskRelational.idSubProcType = 3;
            taskRelational.idSubProcMappingTypeI = 1;
            taskRelational.idSubProcMappingTypeO = 1;
            taskRelational.tskTransactional = false;
            taskRelational.tskEmbedded = false;
            taskRelational.tskPriority = 0;
            // Mobile access defaults to true only when no task type is set yet; a row that already
            // has a type keeps its current tskMobileAccess.
            if (!taskRelational.idTaskType.HasValue)
            {
                taskRelational.tskMobileAccess = true;
            }
            taskRelational.tskMultiple = false;
            // A null MetadataState is stored as 0.
            taskRelational.dplyTask = flowElementCatalog.MetadataState ?? 0;
            taskRelational.tskURLHelp = jsonObject.GetPropertyValue<string>("urlHelp");
            taskRelational.offLineAsOnline = false;
            taskRelational.isThrow = jsonObject.GetPropertyValue<bool>("isThrow");
            taskRelational.tskCompensation = jsonObject.GetPropertyValue<bool>("isForCompensation");
            taskRelational.tskCost = 0;
            taskRelational.tskSingleton = false;
            taskRelational.tskTimerEventDuration = 0;
        }
    }
}
