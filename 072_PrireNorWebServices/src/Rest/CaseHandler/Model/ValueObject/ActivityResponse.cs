/*
 * Serializable pair of status and message strings returned for an activity.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    [Serializable]
    public class ActivityResponse
    {
        public string Status { get; set; }

        public string Message { get; set; }
    }

}
