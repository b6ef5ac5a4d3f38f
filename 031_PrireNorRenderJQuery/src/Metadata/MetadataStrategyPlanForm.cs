/*
 * Builds a plan form by handing the activity id, parent id, edition flag and description captured
 * at construction to the forms metadata facade. The facade is reached through the service
 * locator's global component for IFormsMetadataFacade on every GetForm call.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyPlanForm : MetadataStrategy
    {
        private Guid _activityId;
        private Guid _parentId;
        private bool _allowEdition;
        private string _description;

        internal MetadataStrategyPlanForm(Guid activityId, Guid parentId, bool allowEdition, string description)
        {
            _activityId = activityId;
            _parentId = parentId;
            _allowEdition = allowEdition;
            _description = description;
        }

        public override Form GetForm()
        {
            // Nothing is checked here: empty Guids, a null description and the flag go to the
            // facade unchanged.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataFacade>.Service
                .GetPlanForm(_activityId, _parentId, _allowEdition, _description);
        }
    }

}
