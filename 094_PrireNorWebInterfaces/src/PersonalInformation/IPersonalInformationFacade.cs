/*
 * Declares personal-information handling for a user id and credential, either generating a report
 * or deleting the information. For an entity attribute and surrogate key, it reports on or
 * anonymizes entity log entries.
 */
using PrireNor.Defs;
using PrireNor.Web.Interfaces.PersonalInformation.Model;
using System.Web;

namespace PrireNor.Web.Interfaces.PersonalInformation
{
    public interface IPersonalInformationFacade
    {
        PersonalInformationReport GenerateRepor(string IdUser, ICredential credential);
        string GenerateReporEntityLog(string entityName, string attribName, int surrogateKey);
        PersonalInformationEliminationStatus DeletePersonalInformation(string IdUser, ICredential credential);
        void AnonymizeEntityLog(string entityName, string attribName, int surrogateKey);
    }
}
