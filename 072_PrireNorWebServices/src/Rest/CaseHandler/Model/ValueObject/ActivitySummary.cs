using System;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    /// <summary>
    /// Class that contains the Activity summary
    /// </summary>
    public class ActivitySummary : Summary
    {
        /// <summary>
        /// Adds only a Guid to the inherited Summary members, giving the activity summary a GUID
        /// identifier.
        /// </summary>
        public Guid Guid { get; set; }
    }
}
