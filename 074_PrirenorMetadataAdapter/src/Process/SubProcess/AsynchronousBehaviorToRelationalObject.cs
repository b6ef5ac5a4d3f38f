/*
 * Copies a task's asynchronous flag from the JSON path runtime.asynchronousBehavior.isAsynchronous
 * into tskIsAsynchTask, read as a nullable bool. When runtime or asynchronousBehavior is absent
 * the task is left unchanged, so any earlier value survives.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AsynchronousBehaviorToRelationalObject : IAsynchronousBehaviorToRelationalObject
    {
        public void Load(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var runtimeObject = jsonObject.GetObjectProperty("runtime");


            // Returning early keeps the nested lookup below from running on a missing runtime
            // object.
            if (runtimeObject==null)
            {
                return;
            }

            var asynchronousObject = runtimeObject.GetObjectProperty("asynchronousBehavior");

            if (asynchronousObject != null)
            {
                taskRelational.tskIsAsynchTask = asynchronousObject.GetPropertyValue<bool?>("isAsynchronous");
            }
        }
    }
}
