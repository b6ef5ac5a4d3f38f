namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using System.Collections.Generic;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using FlowElement.OverridableProperties;
    using SubProcess;

    /// <summary>
    /// Factory of the ITaskOverridablePropertiesToRelationalMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ITaskOverridablePropertiesSpecificMapperFactory : IFactory<TaskType, ITaskOverridablePropertiesToRelationalMapper>
    {
    }
}
