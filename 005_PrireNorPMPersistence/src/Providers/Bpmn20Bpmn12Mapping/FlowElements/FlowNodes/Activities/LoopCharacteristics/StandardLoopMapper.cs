/*
 * Converts a standard loop definition both ways between the BPMN 2.0 StandardLoopCharacteristics
 * and the BPMN 1.2 StandardLoop. The loop counter and loop maximum are copied as they are. The
 * BPMN 2.0 boolean TestBefore is turned into a TestTime value and back. The loop condition is
 * handed to the injected expression mapper, but only when it is present.
 */
using System;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using TestTime = PrireNor.PM.BusinessEntities.BPMN.TestTime;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.LoopCharacteristics
{
    /// <summary>
    /// Default StandardLoop mapper.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class StandardLoopMapper : IStandardLoopMapper
    {
        /// <summary>
        /// Expression mapper supplied through the constructor; both conversion directions use it to
        /// translate the loop condition.
        /// </summary>
        private readonly IExpressionMapper _expressionMapper;

        public StandardLoopMapper(IExpressionMapper expressionMapper)
        {
            _expressionMapper = expressionMapper;
        }

        #region IStandardLoopMapper Members

        public StandardLoop ToBpmn12(StandardLoopCharacteristics bpmn20StandardLoop)
        {
            if (bpmn20StandardLoop == null)
            {
                throw new ArgumentNullException("bpmn20StandardLoop");
            }
            var bpmn12StandardLoop = new StandardLoop();
            bpmn12StandardLoop.LoopCounter = bpmn20StandardLoop.LoopCounter;
            bpmn12StandardLoop.LoopMaximum = bpmn20StandardLoop.LoopMaximum;
            // A true TestBefore gives PRETEST and false gives POSTTEST, so every BPMN 2.0 loop
            // ends up with one of these two values.
            bpmn12StandardLoop.TestTime = bpmn20StandardLoop.TestBefore ? TestTime.PRETEST : TestTime.POSTTEST;
            // When the condition is null, the expression mapper is not called and the new
            // StandardLoop keeps its default condition.
            if (bpmn20StandardLoop.LoopCondition != null)
            {
                bpmn12StandardLoop.LoopCondition = _expressionMapper.ToBpmn12(bpmn20StandardLoop.LoopCondition);
            }
            return bpmn12StandardLoop;
        }

        public StandardLoopCharacteristics ToBpmn20(StandardLoop bpmn12StandardLoop)
        {
            if (bpmn12StandardLoop == null)
            {
                throw new ArgumentNullException("bpmn12StandardLoop");
            }
            var bpmn20StandardLoop = new StandardLoopCharacteristics();
            bpmn20StandardLoop.LoopCounter = bpmn12StandardLoop.LoopCounter;
            bpmn20StandardLoop.LoopMaximum = bpmn12StandardLoop.LoopMaximum;
            // Only PRETEST gives TestBefore true; POSTTEST or any other TestTime becomes false, so
            // a loop converted from BPMN 2.0 and back keeps its flag.
            bpmn20StandardLoop.TestBefore = bpmn12StandardLoop.TestTime == TestTime.PRETEST;
            if (bpmn12StandardLoop.LoopCondition != null)
            {
                bpmn20StandardLoop.LoopCondition = _expressionMapper.ToBpmn20(bpmn12StandardLoop.LoopCondition);
            }
            return bpmn20StandardLoop;
        }

        #endregion
    }
}
