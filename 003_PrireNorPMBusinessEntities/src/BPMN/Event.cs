namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Event class
    /// </summary>
    [Serializable]
    public abstract class Event : FlowObject
    {
        
        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                Common.GraphicalProperties properties = base.DefaultGraphicalProperties;
                // Events keep the base colours but use a 30 x 30 size.
                properties.Size = new SizeF(30, 30);
                return properties;
            }
        }

        /// <summary>
        /// Gets the type of the flow object.
        /// </summary>
        /// <value>The type of the flow object.</value>
        public override FlowObjectType FlowObjectType
        {
            get
            {
                return FlowObjectType.Event;
            }
        }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public abstract EventType EventType {get;}
    }
}
