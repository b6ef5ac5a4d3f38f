/*
 * Converts an element type name from process JSON into the matching transition type. The name is
 * parsed case-insensitively into ElementType and then looked up in a fixed table of seven entries:
 * six intermediate events plus SequenceFlow.
 */
namespace Prirenor.Metadata.Adapter.Process.BoundaryEvent
{
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Adapter.Process.Common;
    using System;
    using System.Collections.Generic;


    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class ElementTypeToTransitionTypeMapper : IElementTypeToTransitionTypeMapper
    {
        private readonly Dictionary<ElementType, TransitionType> _transitionTypesDictionary;
        public ElementTypeToTransitionTypeMapper()
        {
            _transitionTypesDictionary = new Dictionary<ElementType, TransitionType>
            {
                {ElementType.MessageIntermediate,TransitionType.MessageEvent},
                {ElementType.TimerIntermediate,TransitionType.TimerEvent},
                { ElementType.ErrorIntermediate,TransitionType.Error},
                {ElementType.CompensationIntermediate,TransitionType.Compensation },
                { ElementType.SignalIntermediate,TransitionType.SignalEvent},
                {ElementType.CancelIntermediate,TransitionType.Cancel},
                {ElementType.SequenceFlow,TransitionType.Normal }
            };
        }
        public TransitionType GetTransitionType(string elementString)
        {
            // Enum.Parse throws ArgumentNullException for null and ArgumentException for an
            // unknown name. A parsed member missing from the table makes the indexer throw
            // KeyNotFoundException. For example, "timerintermediate" parses to TimerIntermediate
            // and yields TimerEvent.
            var elementType = (ElementType)Enum.Parse(typeof(ElementType), elementString,true);
            return _transitionTypesDictionary[elementType];
        }
    }
}
