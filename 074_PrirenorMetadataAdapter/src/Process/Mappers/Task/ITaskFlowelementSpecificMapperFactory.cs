namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using System.Collections.Generic;
    using FlowElement;
    using FlowElement.Activity;
    using FlowElement.DataObject;
    using FlowElement.Event;
    using FlowElement.Gateway;
    using FlowElement.OverridableProperties;
    using SubProcess;
    using ElementType = Common.ElementType;

    /// <summary>
    /// Factory of the IFlowElementToRelationalMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ITaskFlowelementSpecificMapperFactory : IFactory<ElementType, IFlowElementToRelationalMapper>
    {
    }
}
