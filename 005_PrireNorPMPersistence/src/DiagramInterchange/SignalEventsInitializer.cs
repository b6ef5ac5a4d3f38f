/*
 * Links every signal event in the collaboration to a shared Signal element, one per distinct
 * non-blank event display name. It walks each participant's process flow elements and skips
 * anything that is not an Event with signal-type definitions. When a name is seen for the first
 * time, it creates a Signal and adds it to the definitions. Each matching event's first definition
 * then has its SignalRef pointed at that signal's BpmnId.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;
using System.Xml;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SignalEventsInitializer : ISignalEventsInitializer
    {
        public void DefineSignals(Definitions definitions, Collaboration diagram)
        {
            // Maps a display name to its Signal BpmnId across all participants, so same-named
            // events in different pools share one Signal.
            var signals = new Dictionary<string, string>();

            foreach (var participant in diagram.Participants)
            {
                foreach (var flowElement in participant.Process.FlowElements)
                {
                    var eventElement = flowElement as Event;
                    if (eventElement == null || eventElement.EventDefinitions.EventDefinitionType != EventDefinitionType.Signal)
                    {
                        continue;
                    }
                    var signalEvent = (SignalEventDefinition) eventElement.EventDefinitions[0];
                    // An event with a blank or whitespace name gets no Signal, and any earlier
                    // reference it held is cleared below.
                    if (!string.IsNullOrWhiteSpace(eventElement.DisplayName))
                    {
                        if (!signals.ContainsKey(eventElement.DisplayName))
                        {
                            var signal = new Signal {DisplayName = eventElement.DisplayName};
                            signals.Add(eventElement.DisplayName, signal.BpmnId);
                            definitions.Elements.Add(signal);
                        }
                        // For example, two events named "Approve" both end up pointing at the
                        // single Signal created for the first one.
                        signalEvent.SignalRef = new XmlQualifiedName(signals[eventElement.DisplayName]);
                    }
                    else
                    {
                        signalEvent.SignalRef = null;
                    }
                }
            }
        }
    }
}
