using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    /// <summary>
    /// Factory of the ISequenceFlowConditionTypeMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ISequenceFlowConditionTypeMapperFactory : IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>
    {
    }
}
