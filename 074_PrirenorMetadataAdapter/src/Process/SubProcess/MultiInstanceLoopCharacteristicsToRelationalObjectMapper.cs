/*
 * Copies the isSequential flag of a multiInstanceLoopCharacteristics object into the task's
 * multi-instance property. When that object is absent the property is left unchanged.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MultiInstanceLoopCharacteristicsToRelationalObjectMapper : IMultiInstanceLoopCharacteristicsToRelationalObjectMapper
    {
        public void Load(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var multiInstance = jsonObject.GetObjectProperty("multiInstanceLoopCharacteristics");

            if (multiInstance != null)
            {
                // BAMultiInstanceProperty must already exist here; the flag is read as a plain
                // bool.
                taskRelational.BAMultiInstanceProperty.sequential = multiInstance.GetPropertyValue<bool>("isSequential");
            }
        }
    }
}
