/*
 * Converts multi-instance loop settings between the BPMN 2.0 and BPMN 1.2 models, in both
 * directions. It copies the loop counter, turns the sequential flag into the ordering enum and
 * back, and matches the flow-condition enums by member name. Only the complex flow condition needs
 * outside help: the injected expression mapper converts it. At most one complex condition crosses
 * in either direction.
 */
using System;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

using MultiInstanceLoop = PrireNor.PM.BusinessEntities.BPMN.MultiInstanceLoop;
using MultiInstanceLoopCharacteristics = PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceLoopCharacteristics;

using MI_Ordering = PrireNor.PM.BusinessEntities.BPMN.MI_Ordering;
using MultiInstanceFlowCondition20 = PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition;
using MI_FlowCondition = PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition;
using ComplexBehaviorDefinition = PrireNor.PM.BusinessEntities.BPMN20.ComplexBehaviorDefinition;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.LoopCharacteristics
{
    /// <summary>
    /// Provides mapping capabilities for the BPMN 1.2 MultiInstanceLoop element.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class MultiInstanceLoopMapper : IMultiInstanceLoopMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiInstanceLoopMapper"/> class.
        /// </summary>
        /// <param name="expressionMapper">The expression mapper.</param>
        public MultiInstanceLoopMapper(IExpressionMapper expressionMapper)
        {
            // The expression mapper is stored once here. Both conversions call it, but only when a
            // complex flow condition is present.
            this._expressionMapper = expressionMapper;
        }

        /// <summary>
        /// Transforms a BPMN 2.0 MultiInstanceLoopCharacteristics to a BPMN 1.2 MultiInstanceLoop.
        /// </summary>
        /// <param name="bpmn20MultiInstanceLoop">
        /// The BPMN 2.0 element to be mapped.
        /// </param>
        /// <returns>
        /// A MultiInstanceLoop object.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// When the multiInstance is null.
        /// </exception>
        public MultiInstanceLoop ToBpmn12(MultiInstanceLoopCharacteristics bpmn20MultiInstanceLoop)
        {
            // A null input is rejected before any property is read, so callers get
            // ArgumentNullException instead of a NullReferenceException.
            if (bpmn20MultiInstanceLoop == null)
            {
                throw new ArgumentNullException("bpmn20MultiInstanceLoop");
            }

            // Ordering comes from a bool: IsSequential true gives Sequential, and false gives
            // Parallel. The flow condition crosses by name: a Behavior member named X becomes the
            // 1.2 MI_FlowCondition member named X, so both enums must share member names.
            var multiInstance = new MultiInstanceLoop()
                                {
                                    LoopCounter = bpmn20MultiInstanceLoop.LoopCounter,
                                    MI_Ordering = bpmn20MultiInstanceLoop.IsSequential ? MI_Ordering.Sequential : MI_Ordering.Parallel,
                                    MI_FlowCondition = UtilCommon.ParseEnum<MI_FlowCondition>(bpmn20MultiInstanceLoop.Behavior.ToString()),
                                };

            // A null list and an empty list both leave ComplexMI_FlowCondition unset. Otherwise
            // only the Condition of the first entry is converted, and any later entries are
            // dropped.
            if (bpmn20MultiInstanceLoop.ComplexBehaviorDefinition != null 
                && bpmn20MultiInstanceLoop.ComplexBehaviorDefinition.Count > 0)
            {
                multiInstance.ComplexMI_FlowCondition = this._expressionMapper.ToBpmn12(
                    bpmn20MultiInstanceLoop.ComplexBehaviorDefinition[0].Condition);
            }

            return multiInstance;
        }

        /// <summary>
        /// Transforms a BPMN 1.2 MultiInstanceLoop to a BPMN 2.0 MultiInstanceLoopCharacteristics.
        /// </summary>
        /// <param name="bpmn12MultiInstanceLoop">
        /// The BPMN 1.2 MultiInstanceLoop.
        /// </param>
        /// <returns>
        /// A MultiInstanceLoopCharacteristics object.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// When the bpmnMultiInstance is null.
        /// </exception>
        public MultiInstanceLoopCharacteristics ToBpmn20(MultiInstanceLoop bpmn12MultiInstanceLoop)
        {
            if (bpmn12MultiInstanceLoop == null)
            {
                throw new ArgumentNullException("bpmn12MultiInstanceLoop");
            }

            // Any ordering other than Sequential gives IsSequential false. Enum.Parse is
            // case-sensitive here and throws ArgumentException when a named 1.2 condition has no
            // member of the same name in the 2.0 enum.
            var multiInstance = new MultiInstanceLoopCharacteristics()
                                {
                                    LoopCounter = bpmn12MultiInstanceLoop.LoopCounter,
                                    IsSequential = bpmn12MultiInstanceLoop.MI_Ordering == MI_Ordering.Sequential,
                                    Behavior = (MultiInstanceFlowCondition20)Enum.Parse(typeof(MultiInstanceFlowCondition20), bpmn12MultiInstanceLoop.MI_FlowCondition.ToString()),
                                };

            // At most one behavior definition is added. ToBpmn12 reads only index 0, so a single
            // complex condition survives a round trip through both methods.
            if (bpmn12MultiInstanceLoop.ComplexMI_FlowCondition != null)
            {
                var behaviorDefinition = new ComplexBehaviorDefinition
                {
                    Condition = this._expressionMapper.ToBpmn20FormalExpression(bpmn12MultiInstanceLoop.ComplexMI_FlowCondition),
                };

                multiInstance.ComplexBehaviorDefinition.Add(behaviorDefinition);
            }

            return multiInstance;
        }
        /// <summary>
        /// Set only by the constructor. It is used solely to convert the complex condition, as an
        /// expression going to 1.2 and as a formal expression going to 2.0.
        /// </summary>
        private readonly IExpressionMapper _expressionMapper;
    }
}
