/*
 * Carries a boolean outcome and a message for a personal information elimination.
 */
namespace PrireNor.Web.Interfaces.PersonalInformation.Model
{
    public class PersonalInformationEliminationStatus
    {
        public bool Status { get; set; }

        public string Message { get; set; }
    }
}
