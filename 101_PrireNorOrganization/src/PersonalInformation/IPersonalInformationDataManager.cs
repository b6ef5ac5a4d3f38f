/*
 * Declares data access that reads or deletes a user's personal information and reads or anonymizes
 * entity log rows by surrogate key.
 */
using System.Data;
using PrireNor.Defs;

namespace PrireNor.Organization.PersonalInformation
{
    public interface IPersonalInformationDataManager
    {
        DataSet GetPersonalInfo(int idUser);
        bool DeletePersonalIformation(int idUser, ICredential userCredential);
        DataSet GetEntityLog(string entityName1, string entityName2, int surrogateKey);
        void AnonymizeEntityLog(string entityName, string attribName, int surrogateKey);
    }
}
