/*
 * Outcome of a test send: a success flag, plus the exception message on failure and an empty
 * string otherwise.
 */
namespace Prirenor.MD.BusinessLogic.EmailConfiguration.Models
{
    public class EmailConfigurationConnectionResult
    {
        public bool Successful { get; set; }
        public string MessageError { get; set; }
    }
}
