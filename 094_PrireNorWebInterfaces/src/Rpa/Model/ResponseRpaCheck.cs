namespace PrireNor.Web.Interfaces.Rpa.Model
{
    /// <summary>
    /// The fields are kept as raw strings, with no parsing of status values.
    /// </summary>
    public class ResponseRpaCheck
    {
        public string Status { get; set; }
        public string QueueitemId { get; set; }
        public string RpaMessage { get; set; }
    }
}
