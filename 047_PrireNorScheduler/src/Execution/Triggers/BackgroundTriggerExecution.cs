/*
 * Entry point for running a trigger. It maps the trigger's numeric TriggerType to the TriggerType
 * enum, gets the matching processor from the trigger processor factory and runs it synchronously
 * on the calling thread.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VO;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;
using IBackgroundTriggerExecution = Prirenor.Interfaces.Scheduler.Triggers.IBackgroundTriggerExecution;

namespace PrireNor.Scheduler.Execution.Triggers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class BackgroundTriggerExecution : IBackgroundTriggerExecution
    {
        private readonly ITriggerProcessorFactory _triggerProcessorFactory;

        public BackgroundTriggerExecution(ITriggerProcessorFactory triggerProcessorFactory)
        {
            _triggerProcessorFactory = triggerProcessorFactory;
        }

        public void ExecuteTrigger(Trigger triggerInfo)
        {
            // The cast does not check that the number is a defined TriggerType value, so handling
            // an unmapped value is left to the factory.
            var triggerProcessor = _triggerProcessorFactory.GetInstance((Prirenor.Interfaces.Jobs.TriggerType) triggerInfo.TriggerType);
            triggerProcessor.ProcessTrigger(triggerInfo);
        }
    }
}
