/*
 * Holds a list of resource roles that is set once, at construction.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util
{
    public class ResourceRoles
    {
        public List<ResourceRole> Roles { get; private set; }

        public ResourceRoles(List<ResourceRole> roles)
        {
            // Stores the caller's list itself, not a copy, and accepts null as given.
            Roles = roles;
        }
    }
}
