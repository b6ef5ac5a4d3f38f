/*
 * Success flag and error message pair for an email integration connection check.
 */
namespace Prirenor.MD.BusinessLogic.EmailIntegration.Models
{
    public class EmailIntegrationConnectionResult
    {
        public bool Successful { get; set; }
        public string MessageError { get; set; }
    }
}
