/*
 * Defines the JSON shapes for process-diagram event nodes and a loop-settings record, using
 * Newtonsoft.Json property names. Each event class fixes its flowNodeType as a get-only constant,
 * and most fix eventType and elementType the same way, so those values come from the class chosen,
 * not from the data. A caller creates an instance and then calls SetTaskValues. That method copies
 * the display name, the Guid-based name and id, and the throw flag from a process Task, or for the
 * timer boundary event from a Transition. It also builds a fresh one-entry EventDefinitions list
 * naming the event kind. Only the boundary event queries the data layer, to turn the source task's
 * id into its Guid.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    #region Events
    /// <summary>
    /// Timer event attached to the boundary of an activity, built from a Transition instead of a
    /// Task. Unlike the other event classes here it does not implement IEventElement. It carries no
    /// name or display name, only an id and a reference to the activity it is attached to.
    /// </summary>
    internal class TimerIntermediateBoundaryEvent : IFlowElement
    {
        /// <summary>
        /// Get-only, so Newtonsoft.Json writes this constant when serializing and has nothing to
        /// assign when deserializing. Every event class in this file returns "Event" here.
        /// </summary>
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        /// <summary>
        /// TimerIntermediateEvent below shares the elementType "TimerIntermediate", so a reader of
        /// the JSON must use this "Boundary" value to tell the two apart.
        /// </summary>
        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "Boundary";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "TimerIntermediate";
            }
        }

        /// <summary>
        /// SetTaskValues always sets this to false for a boundary timer; only a caller writing the
        /// property directly can change it.
        /// </summary>
        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Null until SetTaskValues runs or a caller assigns it; after SetTaskValues it holds
        /// exactly one Timer definition.
        /// </summary>
        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Refers to the activity the timer is attached to; the nested Baref.Ref holds that
        /// activity's Guid as text, or an empty string when the transition has no source task.
        /// </summary>
        [JsonProperty(PropertyName = "attachedToRef")]
        public PrirenorReference AttachedToRef { get; set; }

        [JsonProperty(PropertyName = "cancelActivity")]
        public bool CancelActivity { get; set; }

        /// <summary>
        /// Maps a Transition onto the boundary event. The transition's own Guid becomes the event
        /// id, and the three flags are fixed: not a throw, not parallel-multiple, and cancelling.
        /// The attached reference is resolved from the transition's source task.
        /// </summary>
        public void SetTaskValues(Transition transition)
        {
            // The id comes from the transition, not from either task it connects, so each boundary
            // event is identified by the transition it was built from.
            this.Id = transition.Guid.ToString();
            this.IsThrow = false;
            this.ParallelMultiple = false;
            // A new list on each call, so calling SetTaskValues twice replaces the Timer
            // definition instead of adding a second one.
            this.EventDefinitions = new List<EventDefinition>();
            // Only the definition type and the "timeCycle" timer type are set here; no other timer
            // detail is filled in by this method.
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Timer",
                TimerDefinitionType = "timeCycle"
            };
            this.EventDefinitions.Add(sed);
            // Both wrapper objects are created before Ref is assigned, so the nested assignment
            // that follows cannot reach a null Baref.
            this.AttachedToRef = new PrirenorReference();
            this.AttachedToRef.Baref = new Reference();
            // IdTaskFrom is a nullable id. When it is null, Ref becomes an empty string and no
            // lookup happens. When it holds a value such as 42, the task with id 42 is loaded
            // through DataContext.Processes.GetTask. That task's Guid is then written in the
            // default 36-character hyphenated form. This is the only step in the file that queries
            // the data layer.
            this.AttachedToRef.Baref.Ref = transition.IdTaskFrom==null?string.Empty : Prirenor.DataServices.DataContext.Processes.GetTask(transition.IdTaskFrom.Value).Guid.ToString();
            // Set to true for every transition mapped here; nothing in the transition's data is
            // consulted for it.
            this.CancelActivity = true;
        }
    }
    /// <summary>
    /// End event that emits a signal. Its eventType is fixed to "End", and its single event
    /// definition names the kind "Signal".
    /// </summary>
    internal class SignalEndEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "End";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "SignalEnd";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Name and Id both receive the task's Guid string, so the two serialized fields always
        /// match after this call. DisplayName carries the task's readable label.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            // GetValueOrDefault turns a task whose IsThrow is null into false, so the serialized
            // flag is always a plain boolean.
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // Rebuilt on each call, so exactly one Signal definition is present afterwards,
            // whatever the list held before.
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Signal",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Terminate end event with the same fields and mapping as the signal end event. It differs
    /// only in the elementType "TerminateEnd" and the "Terminate" definition type.
    /// </summary>
    internal class TerminateEndEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "End";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "TerminateEnd";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Same copy steps as the other end events: the Guid string goes to both Name and Id, and a
        /// null IsThrow becomes false. Afterwards the list holds one "Terminate" definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Terminate",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Error end event with the same fields as the other end events; its elementType is "ErrorEnd"
    /// and its single definition type is "Error".
    /// </summary>
    internal class ErrorEndEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "End";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "ErrorEnd";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Copies the label, the Guid string for both Name and Id, and the throw flag, with null
        /// read as false. It then replaces EventDefinitions with a one-entry list of type "Error".
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Error",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Message end event with the same fields as the other end events; its elementType is
    /// "MessageEnd" and its single definition type is "Message".
    /// </summary>
    internal class MessageEndEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "End";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "MessageEnd";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Same identity and throw mapping as the other end events, followed by a fresh list
        /// holding one "Message" definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Message",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// End event of kind "None". It is the only end event here without an eventDefinitions
    /// property, so its JSON carries no definition list at all.
    /// </summary>
    internal class NoneEndEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "End";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "NoneEnd";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Copies only identity and the throw flag, because this class has no definitions to build.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Signal intermediate event whose eventType is worked out per task, unlike
    /// SignalIntermediateThrowEvent, which fixes it. It also carries parallelMultiple, which the
    /// throw variant lacks.
    /// </summary>
    internal class SignalIntermediateCatchEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        /// <summary>
        /// Settable, unlike most eventType properties in this file, because SetTaskValues derives
        /// it from the throw flag.
        /// </summary>
        [JsonProperty(PropertyName = "eventType")]
        public string EventType { get; set; }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "SignalIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Copies identity and the throw flag from the task, derives eventType from that flag, then
        /// copies IsMultiple. Last, it replaces EventDefinitions with one "Signal" entry.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // Must follow the IsThrow assignment because it reads this.IsThrow. A task with
            // IsThrow true yields "IntermediateThrow", and false or null yields
            // "IntermediateCatch". Placed earlier, it would read the value left by construction or
            // a previous call instead of this task's.
            this.EventType = this.IsThrow ? "IntermediateThrow" : "IntermediateCatch";
            this.Id = task.Guid.ToString();
            // Copied straight from the task without GetValueOrDefault, unlike IsThrow. The Link
            // and Message catch variants and both start events copy it the same way.
            this.ParallelMultiple = task.IsMultiple;
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Signal",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Signal throw variant. Its eventType is fixed to "IntermediateThrow" whatever the task's
    /// IsThrow holds, so the isThrow field may be false while eventType still says throw.
    /// </summary>
    internal class SignalIntermediateThrowEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "IntermediateThrow";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "SignalIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Same mapping as the end events: the Guid string goes to Name and Id, null IsThrow
        /// becomes false, and the list is replaced by one "Signal" definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Signal",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Link intermediate event whose eventType, like the signal catch variant's, is derived from
    /// the task's throw flag. It also records parallelMultiple.
    /// </summary>
    internal class LinkIntermediateCatchEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType { get; set; }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "LinkIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // Reads the IsThrow just assigned: true gives "IntermediateThrow", while false or a
            // null task value gives "IntermediateCatch". The order of these two lines matters.
            this.EventType = this.IsThrow ? "IntermediateThrow" : "IntermediateCatch";
            this.ParallelMultiple = task.IsMultiple;
            // A fresh list with one "Link" definition, so repeated calls never stack definitions.
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Link",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Link throw variant with eventType fixed to "IntermediateThrow" and no parallelMultiple
    /// field; it shares elementType "LinkIntermediate" with the catch variant.
    /// </summary>
    internal class LinkIntermediateThrowEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "IntermediateThrow";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "LinkIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Copies identity and the throw flag, with null read as false, then installs a single
        /// "Link" definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Link",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Message throw variant with eventType fixed to "IntermediateThrow". It shares elementType
    /// "MessageIntermediate" with MessageIntermediateCatchEvent, so only eventType separates them
    /// in the JSON.
    /// </summary>
    internal class MessageIntermediateThrowEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "IntermediateThrow";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "MessageIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Same mapping as the other fixed-type events, ending with a single "Message" definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Message",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Message intermediate event whose eventType follows the task's throw flag; it is the third
    /// class using this derived-type pattern.
    /// </summary>
    internal class MessageIntermediateCatchEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType { get; set; }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "MessageIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // Depends on the IsThrow set just above; for example, a task with IsThrow null gives
            // IsThrow false and eventType "IntermediateCatch".
            this.EventType = this.IsThrow ? "IntermediateThrow" : "IntermediateCatch";
            this.ParallelMultiple = task.IsMultiple;
            // Replaced on each call, so exactly one "Message" definition follows.
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Message",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Timer intermediate event with eventType fixed to "IntermediateCatch". Its isThrow is still
    /// copied from the task, so the two fields are set independently of each other.
    /// </summary>
    internal class TimerIntermediateEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "IntermediateCatch";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "TimerIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Copies identity, the throw flag with null read as false, and IsMultiple. It then
        /// installs one Timer definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            this.ParallelMultiple = task.IsMultiple;
            this.EventDefinitions = new List<EventDefinition>();
            // Same definition as the boundary timer: type "Timer" with timer type "timeCycle".
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Timer",
                TimerDefinitionType = "timeCycle"
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Intermediate event of kind "None", with eventType fixed to "IntermediateThrow". It has no
    /// event definitions and is the only class here with a help URL.
    /// </summary>
    internal class NoneIntermediateEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "IntermediateThrow";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "NoneIntermediate";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "helpUrl")]
        public string HelpUrl { get; set; }

        /// <summary>
        /// Copies identity and the throw flag like the other events, and also copies the task's
        /// help URL in place of building event definitions.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // A null UrlHelp becomes an empty string, so helpUrl always receives a string. Any
            // non-null value, including an empty one, is copied unchanged.
            this.HelpUrl = task.UrlHelp == null ? "" : task.UrlHelp;
        }
    }

    /// <summary>
    /// Signal start event; compared with the end events, it adds isInterrupting and
    /// parallelMultiple, both taken from the task.
    /// </summary>
    internal class SignalStartEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "Start";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "SignalStart";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "isInterrupting")]
        public bool IsInterrupting { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        /// <summary>
        /// Copies identity and the throw flag as the other events do. It maps IsTransactional to
        /// IsInterrupting and IsMultiple to ParallelMultiple, then installs one "Signal"
        /// definition.
        /// </summary>
        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // The task's IsTransactional flag supplies isInterrupting, so a transactional task
            // yields an interrupting start event; MessageStartEvent maps it the same way.
            this.IsInterrupting = task.IsTransactional;
            this.ParallelMultiple = task.IsMultiple;
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Signal",
            };
            this.EventDefinitions.Add(sed);
        }
    }

    /// <summary>
    /// Message start event with the same fields and flag mapping as SignalStartEvent, differing in
    /// elementType "MessageStart" and the "Message" definition type.
    /// </summary>
    internal class MessageStartEvent : IEventElement, IFlowElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get
            {
                return "Event";
            }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get
            {
                return "Start";
            }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get
            {
                return "MessageStart";
            }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "isInterrupting")]
        public bool IsInterrupting { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
        {
            this.DisplayName = task.DisplayName;
            this.Name = task.Guid.ToString();
            this.Id = task.Guid.ToString();
            this.IsThrow = task.IsThrow.GetValueOrDefault();
            // As in SignalStartEvent, isInterrupting comes from IsTransactional, not from any
            // interrupt field on the task.
            this.IsInterrupting = task.IsTransactional;
            this.ParallelMultiple = task.IsMultiple;
            this.EventDefinitions = new List<EventDefinition>();
            EventDefinition sed = new EventDefinition()
            {
                EventDefinitionType = "Message",
            };
            this.EventDefinitions.Add(sed);
        }
    }
    #endregion

    #region Activities
    /// <summary>
    /// Loop settings record with no mapping method. Every property is set by the caller, and unset
    /// ones keep their defaults: false for the flag, 0 for the counter, and null for the strings
    /// and list.
    /// </summary>
    internal class LoopCharacteristics
    {
        /// <summary>
        /// A list of strings with no initializer, so it is null until a caller assigns one.
        /// </summary>
        [JsonProperty(PropertyName = "complexBehaviorDefinition")]
        public List<string> ComplexBehaviorDefinition { get; set; }

        [JsonProperty(PropertyName = "isSequential")]
        public bool IsSequential { get; set; }

        [JsonProperty(PropertyName = "behavior")]
        public string Behavior { get; set; }

        /// <summary>
        /// Plain int with no initializer, so it is 0 until assigned.
        /// </summary>
        [JsonProperty(PropertyName = "loopCounter")]
        public int LoopCounter { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
    #endregion
}
