namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;
    using System.Collections.Generic;

    using PrireNor.Web.Interfaces.Entities.Model;

    /// <summary>
    /// Value object that describes a single case event
    /// </summary>
    public class CaseEvents
    {
        /// <summary>
        /// Gets or sets the idCase.
        /// </summary>
        /// <value>The idCase.</value>
        public int IdCase { get; set; }

        /// <summary>
        /// Gets or sets the events.
        /// </summary>
        /// <value>The events.</value>
        public List<EventInfo> Events { get; set; }

        /// <summary>
        /// Gets or sets the Workflow.
        /// </summary>
        /// <value>The Workflow.</value>
        public int IdWorkflow { private get; set; }

        /// <summary>
        /// Gets or sets the Guid of the workflow to take the event.
        /// </summary>
        /// <value>The Guid.</value>
        public Guid GuidWorkflow { private get; set; }

        /// <summary>
        /// Gets the real workflow from Id o Guid
        /// </summary>
        public object Workflow
        {
            // Chooses between the numeric id and the GUID; callers must check the runtime type, a
            // boxed int or a Guid.
            get
            {
                // A positive id wins. A zero or negative id falls back to the GUID, which returns
                // Guid.Empty if none was set.
                if (IdWorkflow > 0)
                    return IdWorkflow;

                // The setters on IdWorkflow and GuidWorkflow are public but their getters are
                // private, so this property is the only way to read them.
                return GuidWorkflow;
            }
        }
    }
}
