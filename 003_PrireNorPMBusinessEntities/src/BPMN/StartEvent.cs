namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using System.Drawing;

    /// <summary>
    /// StartEvent class
    /// </summary>
    [Serializable]
    public class StartEvent : Event
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="StartEvent"/> class.
        /// </summary>
        public StartEvent()
        {
            Trigger = new EventDetailCollection();
        }
        #endregion
        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get
            {
                // The element type follows the trigger's current detail type, so it changes
                // whenever the trigger changes. Unknown detail types map to NoneStart.
                switch (Trigger.EventDetailType)
                {
                    case EventDetailType.None:
                        return ElementType.NoneStart;
                    case EventDetailType.Message:
                        return ElementType.MessageStart;
                    case EventDetailType.Timer:
                        return ElementType.TimerStart;
                    case EventDetailType.Conditional:
                        return ElementType.ConditionalStart;
                    case EventDetailType.Signal:
                        return ElementType.SignalStart;
                    case EventDetailType.Multiple:
                        return ElementType.MultipleStart;
                    default:
                        return ElementType.NoneStart;
                }
            }
        }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public override EventType EventType
        {
            get
            {
                return EventType.Start;
            }
        }

        /// <summary>
        /// Gets the trigger.
        /// </summary>
        /// <value>The trigger.</value>
        public EventDetailCollection Trigger { get;private set; }

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override PrireNor.PM.BusinessEntities.Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                PrireNor.PM.BusinessEntities.Common.GraphicalProperties properties = base.DefaultGraphicalProperties;
                // Only the colours change; the 30 x 30 event size comes from the base class.
                properties.BorderColor = Color.FromArgb(98, 167, 22);
                properties.BackgroundColor = Color.FromArgb(230, 255, 151);
                return properties;
            }
        }

        #region Miembros de ICopiable
        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            StartEvent startEvent = obj as StartEvent;
            if (startEvent != null)
            {
                // The trigger list is cleared and refilled with cloned details.
                Trigger.Clear();

                foreach (EventDetail detail in startEvent.Trigger)
                {
                    Trigger.Add((EventDetail)detail.Clone());
                }
            }
        }
        #endregion

        #region  Miembros ICloneable
        /// <summary>
        /// Creates a cloned copy of StartEvent.
        /// </summary>
        /// <returns>
        /// The cloned StartEvent
        /// </returns>
        public override object Clone()
        {
            StartEvent eStartEvent = new StartEvent();
            eStartEvent.CopyFrom(this);

            return eStartEvent;
        }
        #endregion
    }
}
