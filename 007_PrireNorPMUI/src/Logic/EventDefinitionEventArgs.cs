/*
 * Event data carrying one event definition type, set by the constructor, and a parallel flag that
 * stays false until something sets it.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Logic
{
    public class EventDefinitionEventArgs : EventArgs
    {
        public EventDefinitionEventArgs(EventDefinitionType eventDefinitionType)
        {
            EventDefinitionType = eventDefinitionType;
        }

        public EventDefinitionType EventDefinitionType { get; set; }
        public bool IsParallel { get; set; }
    }
}
