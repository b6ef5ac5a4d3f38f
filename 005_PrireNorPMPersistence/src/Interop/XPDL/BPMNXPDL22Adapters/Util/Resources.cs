using PrireNor.PM.BusinessEntities.BPMN20;
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util
{
    /// <summary>
    /// Holds the resource list supplied by the caller.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Gets or sets the Resources for the project
        /// </summary>        
        public List<Resource> ResourceList { get; private set; }
        
        /// <summary>
        /// Initializes a new instance of the Resources class
        /// </summary>
        /// <param name="resources">List of resources provided by the caller.</param>
        public Resources(List<Resource> resources)
        {
            // The list is stored as given, so changes made by the caller stay visible through
            // ResourceList.
            ResourceList = resources;
        }
    }
}
