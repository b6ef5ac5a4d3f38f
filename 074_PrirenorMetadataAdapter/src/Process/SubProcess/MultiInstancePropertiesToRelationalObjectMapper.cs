/*
 * Builds a task's multi-instance property row from the "runtime" object of its JSON. It reads
 * cardinality, clearing, ordering and XPath settings. It resolves the property's guid and integer
 * id, and links that id from the task. Only after the property row exists does it hand the task to
 * the loop-characteristics and group-by mappers.
 */
using System;
using PrireNor.Commons.Converter;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class MultiInstancePropertiesToRelationalObjectMapper : IMultiInstancePropertiesToRelationalObjectMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IMultiInstanceLoopCharacteristicsToRelationalObjectMapper _multiInstanceLoopCharacteristicsToRelationalObjectMapper;
        private readonly IGroupByAttributesXPathToRelationalObjectMapper _groupByAttributesXPathToRelationalObjectMapper;
        private readonly IReferenceMapper _referenceMapper;
        private readonly IXPathMapper _xPathMapper;

        public MultiInstancePropertiesToRelationalObjectMapper(
           IRelationGuidId relationGuidId,
           IMultiInstanceLoopCharacteristicsToRelationalObjectMapper multiInstanceLoopCharacteristicsToRelationalObjectMapper,
           IGroupByAttributesXPathToRelationalObjectMapper groupByAttributesXPathToRelationalObjectMapper,
           IReferenceMapper referenceMapper,
           IXPathMapper xPathMapper)
        {
            _relationGuidId = relationGuidId;
            _multiInstanceLoopCharacteristicsToRelationalObjectMapper = multiInstanceLoopCharacteristicsToRelationalObjectMapper;
            _groupByAttributesXPathToRelationalObjectMapper = groupByAttributesXPathToRelationalObjectMapper;
            _referenceMapper = referenceMapper;
            _xPathMapper = xPathMapper;
        }

        public void Load(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var runtime = jsonObject.GetObjectProperty("runtime");
            // Without a "runtime" object, the task and any existing multi-instance property are
            // left unchanged.
            if (runtime == null) return;

            var cardInt = runtime.GetPropertyValue<int?>("loopCardinalityInt");
            var canClearPrevious = runtime.GetPropertyValue<bool>("canClearPrevious");
            // The result of TryParse is ignored. An unknown or missing "loopCardinalityType"
            // leaves cardType at the enum's default, which is stored below as (int)0.
            Enum.TryParse(runtime.GetPropertyValue<string>("loopCardinalityType"), out MultInstanceCardinalityType cardType);

            Guid multiInstancePropertyGuid;

            // An existing non-empty guid is reused, so the row keeps its identity across runs.
            // Otherwise a guid is produced from a string built from the task's guid, using the
            // To<Guid> converter.
            if (taskRelational.BAMultiInstanceProperty != null && taskRelational.BAMultiInstanceProperty.guidMultiInstanceProperty != Guid.Empty)
            {
                multiInstancePropertyGuid = taskRelational.BAMultiInstanceProperty.guidMultiInstanceProperty;
            }
            else
            {
                multiInstancePropertyGuid = (Guid)string.Format("MultiInstanceProperty_{0}", taskRelational.guidTask).To<Guid>();
            }
            
            // The id is resolved before the property object may be created. It is written to both
            // the task and the property so they stay linked.
            var multiInstancePropertyId = _relationGuidId.GetId(multiInstancePropertyGuid, TableType.BaMultiInstanceProperty);
            taskRelational.MultiInstanceXPath = _xPathMapper.GetXpathValue("xPathRef", runtime);

            taskRelational.idMultiInstanceProperty = multiInstancePropertyId;
            if (taskRelational.BAMultiInstanceProperty == null)
            {
                taskRelational.BAMultiInstanceProperty = new BaMultiInstancePropertyRelational();
            }
            taskRelational.BAMultiInstanceProperty.idMultiInstanceProperty = multiInstancePropertyId;
            // A null loopCardinalityXPath is stored as is, whereas targetXPath below falls back to
            // an empty string.
            taskRelational.BAMultiInstanceProperty.loopCardinalityXPath = _xPathMapper.GetXpathValue("loopCardinalityXPathRef", runtime);
            taskRelational.BAMultiInstanceProperty.loopCardinalityInt = cardInt;
            taskRelational.BAMultiInstanceProperty.loopCardinalityType = (int)cardType;
            taskRelational.BAMultiInstanceProperty.canClearPrevious = canClearPrevious;
            taskRelational.BAMultiInstanceProperty.targetXPath = _xPathMapper.GetXpathValue("targetXPathRef", runtime) ?? string.Empty;
            taskRelational.BAMultiInstanceProperty.guidMultiInstanceProperty = multiInstancePropertyGuid;
            taskRelational.BAMultiInstanceProperty.orderByAttrib = GetOrderByAttrib(runtime);
            taskRelational.BAMultiInstanceProperty.orderDirection = runtime.GetPropertyValue<int?>("orderDirection");

            // These calls run last, after BAMultiInstanceProperty exists and is filled. The
            // loop-characteristics mapper receives the whole JSON object, while the group-by
            // mapper receives only the runtime object.
            _multiInstanceLoopCharacteristicsToRelationalObjectMapper.Load(taskRelational, jsonObject);
            _groupByAttributesXPathToRelationalObjectMapper.Load(taskRelational, runtime);
        }

        /// <summary>
        /// Resolves the "orderByAttribRef" reference against the Attrib table using GetIdIfExists,
        /// not the GetId used for the other ids in this class. It returns null when the reference
        /// is absent.
        /// </summary>
        private int? GetOrderByAttrib(IJsonObject runtime)
        {
            var referenceGuid = _referenceMapper.GetReferenceGuid(runtime, "orderByAttribRef");
            int? result = null;
            if (referenceGuid != null)
            {
                result = _relationGuidId.GetIdIfExists(referenceGuid.Value, TableType.Attrib);
            }

            return result;
        }
    }
}
