using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// The model's resources after the participants editor changed them: the full list, the re-identified
    /// ones (old BpmnId to new BpmnId) and the removed ones; the last two are null when nothing of that
    /// kind happened.
    /// </summary>
    public class ResourcesEventArgs : System.EventArgs
    {
        public ResourcesEventArgs(List<Resource> allResources, Dictionary<string, string> resourcesChanged, List<Resource> resourcesRemoved)
        {
            this.AllResources = allResources;
            this.ResourcesChanged = resourcesChanged;
            this.ResourcesRemoved = resourcesRemoved;
        }

        public List<Resource> AllResources { get; private set; }

        public Dictionary<string, string> ResourcesChanged { get; private set; }

        public List<Resource> ResourcesRemoved { get; private set; }
    }
}
