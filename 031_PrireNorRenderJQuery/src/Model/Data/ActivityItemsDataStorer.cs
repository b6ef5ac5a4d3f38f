namespace PrireNor.Render.JQuery.Model.Data
{
    using System;

    using PrireNor.PAL;
    using PrireNor.Web.Interfaces.Plans;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Data storer for activity items
    /// </summary>
    internal class ActivityItemsDataStorer : AbstractDataStorer
    {
        /// <summary>
        /// The _plan manager.
        /// </summary>
        private IPlanManager _planManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityItemsDataStorer"/> class.
        /// </summary>
        public ActivityItemsDataStorer()
        {
            this._planManager = 
                ServiceLocator.GlobalLazyComponentForLegacyCode<IPlanManager>.Service;
        }

        /// <summary>
        /// Save the activity items of the valueTo
        /// </summary>
        /// <param name="xpathable">Xpathable data source</param>
        /// <param name="valueTo">Activity items valueTo</param>
        public override void SaveData(IXPathable xpathable, IValueTO valueTo)
        {
            // The cast throws if the storer is given any value other than ActivityItemsTO.
            ActivityItemsTO activityValueTo = (ActivityItemsTO)valueTo;

            // An empty activity id means there is no activity to save against, so nothing is
            // stored.
            if (activityValueTo.ActivityId != Guid.Empty)
            {
                this._planManager.SaveActivityItems(activityValueTo.ActivityId, activityValueTo.ActivityItems);
            }
        }
    }
}
