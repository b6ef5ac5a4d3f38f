/*
 * Maps a message flow onto a task row by resolving its "targetRef" GUID against rows that already
 * exist. It looks for a Task first and only looks for a Transition if none is found. It also
 * stores the XPath id named by "xpathRef" in the runtime object. A missing targetRef throws before
 * any field is written.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.MessageFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class MessageFlowToRelationalMapper : IMessageFlowToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IReferenceMapper _referenceMapper;
        private readonly IXPathMapper _xPathMapper;

        public MessageFlowToRelationalMapper(IRelationGuidId relationGuidId, IReferenceMapper referenceMapper, IXPathMapper xPathMapper)
        {
            _relationGuidId = relationGuidId;
            _referenceMapper = referenceMapper;
            _xPathMapper = xPathMapper;
        }

        public void BuildCatalogObjectToRelational(TaskRelational taskRelational, MessageFlowCatalog messageFlowCatalog, IJsonObject jsonObject)
        {
            var targetRef = _referenceMapper.GetReferenceGuid(jsonObject, "targetRef");
            if (!targetRef.HasValue)
            {
                throw new NullReferenceException("targetRef cannot be a nullable value");
            }
            var runtimeProperties = jsonObject.GetObjectProperty("runtime");
            taskRelational.idCaseXPath = _xPathMapper.GetXpathValue("xpathRef", runtimeProperties);
            taskRelational.idTaskMessage = _relationGuidId.GetIdIfExists(targetRef.Value, TableType.Task);
            // idTransitionMessage is set only when no task matches and is otherwise left as it
            // was. If neither lookup matches, idTaskMessage stays null and idTransitionMessage
            // gets whatever the Transition lookup returns.
            if (!taskRelational.idTaskMessage.HasValue)
            {
                taskRelational.idTransitionMessage = _relationGuidId.GetIdIfExists(targetRef.Value, TableType.Transition);
            }
        }                
    }
}
