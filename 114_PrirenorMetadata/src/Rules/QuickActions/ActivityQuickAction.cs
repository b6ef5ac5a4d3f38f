using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Rules.QuickActions
{
    /// <summary>
    /// The quick actions of an activity, stored as a child of the activity's flow element
    /// (072's QuickActionsServices loads them by that parent id).
    /// </summary>
    public class ActivityQuickAction : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.QuickActions; }
        }

        public List<QuickAction> Actions { get; set; }
    }
}
