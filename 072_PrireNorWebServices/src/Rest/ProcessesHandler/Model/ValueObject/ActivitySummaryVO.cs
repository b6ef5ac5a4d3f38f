using Prirenor.BusinessEntities.Processes;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents the Summary in the details of the activity
    /// </summary>
    public class ActivitySummaryVO
    {
        /// <summary>
        /// Dates are kept as preformatted strings; no parsing happens here.
        /// </summary>
        public string AssigneeName { get; set; }
        public string AssigneePhoto { get; set; }
        public string EndDate { get; set; }
        public string StartDate { get; set; }
        public string Process { get; set; }
        public int IdCase { get; set; }

    }
}
