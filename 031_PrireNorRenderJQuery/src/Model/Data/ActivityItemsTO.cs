using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.Plans.Model;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Object for sending activity items to server,  from the client
    /// </summary>
    [Serializable]
    public class ActivityItemsTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets or sets the activity id.
        /// </summary>
        /// <value>The activity id.</value>
        public Guid ActivityId { get; set; }

        /// <summary>
        /// Gets or sets the activityitems.
        /// </summary>
        /// <value>The activityitems.</value>
        public List<ActivityItem> ActivityItems { get; set; }
    }
}
