/*
 * Holds one transition's GUID together with the GUIDs and names of its source and target tasks,
 * all kept as strings.
 */
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;


namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class transitionLog
    {
        public string guidTransition { get; set; }
        public string guidTaskFrom { get; set; }
        public string tskNameFrom { get; set; }
        public string guidTaskTo { get; set; }
        public string tskNameTo { get; set; }

    }
}
