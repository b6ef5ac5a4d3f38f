using Prirenor.BusinessEntities.Triggers;
using Prirenor.Metadata.Scheduler;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Scheduler.DataTrigger;
using Prirenor.Metadata.ProcessTriggers;

namespace Prirenor.EntityManager.Services.Triggers
{
    /// <summary>
    /// Reads data and process trigger configuration and updates the registers of process triggers.
    /// </summary>
    public interface ITriggerService
    {
        bool ExistEnabledTrigger(Guid guidEnt);
        List<DataTrigger> GetEnabledDataTriggersByType(Guid guidEnt, EventType eventType);
        DataTrigger GetDataTrigger(Guid guidEnt, Guid? guidTrigger);
        /// <summary>
        /// Checks whether any of the modified attributes appears in the rule's condition, so a
        /// trigger can be skipped when none do.
        /// </summary>
        bool AreModifiedAttributesInCondition(List<string> modifiedAttributes, Guid guidRule);

        /// <summary>
        /// Obtain all the enabled Process Triggers based on the Guid
        /// </summary>
        /// <param name="guidProcess">Process identifier</param>
        /// <returns>List of <see cref="ProcessTrigger"/></returns>
        ProcessTrigger GetEnabledProcessTrigger(Guid guidProcess);

        /// <summary>
        /// Get All the Process Triggers Register for the run Process Trigger
        /// </summary>
        /// <param name="guidProcess">Process Identifier</param>
        /// <returns>List of <see cref="ProcessTriggerRegisterEnt"></see>Process Triggers</returns>
        List<ProcessTriggerRegisterEnt> GetProcessTriggersRegisterEnt(Guid guidProcess, long surrogateKeyValue);

        /// <summary>
        /// Update the process trigger register entity to the state evaluated
        /// </summary>
        /// <param name="processTriggerRegister">Process trigger register with a case linked</param>
        void UpdateProcessTriggersEvent(ProcessTriggerRegister processTriggerRegister);

        /// <summary>
        /// Get the specific Process Trigger Register for the seted case and evaluate Event
        /// </summary>
        /// <param name="idCase">
        /// Case identifier
        /// </param>
        /// <param name="guidTask">
        /// Activity identifier
        /// </param>
        /// <returns>Process Trigger Register</returns>
        ProcessTriggerRegister GetProcessTriggerRegister(int idCase, Guid guidTask);
    }
}
