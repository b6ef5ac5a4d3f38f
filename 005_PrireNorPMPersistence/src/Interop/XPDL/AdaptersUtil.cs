namespace PrireNor.PM.Persistence.Interop.XPDL
{
    using PrireNor.PM.BusinessEntities.BPMN20;

    /// <summary>
    /// Contains common text and formulas for Xpdl Adapters
    /// </summary>
    public static class AdaptersUtil
    {
        /// <summary>
        /// Xpdl version
        /// </summary>
        public const string XpdlVersion = "2.2";

        /// <summary>
        /// BpmnXpdl adapters vendor
        /// </summary>
        public const string PrireNorVendor = "Prirenor Process Modeler.";

        /// <summary>
        /// Country key for BPMN 2.0 to XPDL conversion.
        /// </summary>
        public const string CountryKey = "CO";

        /// <summary>
        /// ToolId for BPMN 2.0 to XPDL conversion.
        /// </summary>
        public const string PrireNorToolId = "PrireNor_Process_Modeler";

        /// <summary>
        /// Adds a given element to the collection or container it belongs to. For flow elements and artifacts it uses the containing pool, and for message flows it directly adds them to the diagram.
        /// </summary>
        /// <param name="diagram">The diagram where the element lives in.</param>
        /// <param name="element">The element to add.</param>
        public static void AddElementToContainer(Collaboration diagram, GraphicalElementBase element)
        {
            Participant defaultContainer = null;

            //As any pool can be set to be the default one for elements out of any pool, this property is set in that one.
            //In case all elements will be part of the main pool.
            Participant elementContainer = null;

            // A message flow is added to the diagram here, but the pool search below still runs
            // for it.
            if (element.ElementType == ElementType.MessageFlow)
            {
                diagram.MessageFlows.Add((MessageFlow)element);
            }

            //And we find the element container
            foreach (Participant participant in diagram.Participants)
            {
                // The main pool is never hit-tested. It only serves as the fallback container.
                if (participant.IsMainParticipant)
                {
                    defaultContainer = participant;
                }
                else
                {
                    // The element's centre decides membership, so an element that overlaps two
                    // pools goes to the first one listed whose rectangle contains its centre.
                    if (participant.GraphicalProperties.IsPointInRectangle(element.GraphicalProperties.Center))
                    {
                        if (element is FlowElement)
                        {
                            participant.Process.FlowElements.Add((FlowElement)element);
                        }
                        else if (element is Artifact)
                        {
                            participant.Process.Artifacts.Add((Artifact)element);
                        }

                        // Stops at the first matching pool. That means the main pool is only
                        // recorded if it comes before the match in the list; the fallback below is
                        // skipped anyway once a pool matched.
                        elementContainer = participant;
                        break;
                    }
                }
            }

            // An element that lies outside every pool goes to the main pool. If there is no main
            // pool, it is not added anywhere.
            if (elementContainer == null && defaultContainer != null)
            {
                // Elements that are neither flow elements nor artifacts are never added to a
                // process.
                if (element is FlowElement)
                {
                    defaultContainer.Process.FlowElements.Add((FlowElement)element);
                }
                else if (element is Artifact)
                {
                    defaultContainer.Process.Artifacts.Add((Artifact)element);
                }
            }
        }
    }
}
