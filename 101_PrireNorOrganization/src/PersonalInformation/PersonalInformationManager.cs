/*
 * Serves personal information requests: deleting a user's data, producing a JSON report of it, and
 * exporting or anonymizing the logged values of an entity attribute. Each entry point first
 * resolves or checks its input, taking user ids either as a GUID or as an integer, and then hands
 * the work to the data manager. For reports, the returned DataSet goes through the util into model
 * objects, which SerializeData turns into JSON. A badly formatted id surfaces as a BaseException
 * with a fixed message, and other errors propagate unchanged.
 */
using System;
using System.Text;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.PersonalInformation;
using PrireNor.Web.Interfaces.PersonalInformation.Model;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;
using PrireNor.Organization.PersonalInformation.Model;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization.PersonalInformation
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class PersonalInformationManager : IPersonalInformationFacade
    {
        private IPersonalInformationDataManager _personalInformationDataManager;
        private IPersonalInformationUtil _personalInformationUtil;
        private readonly IUserManager _userManager;

        public PersonalInformationManager(
            IPersonalInformationDataManager personalInformationDataManager,
            IPersonalInformationUtil personalInformationUtil,
            IUserManager userManager
        )
        {
            _personalInformationDataManager = personalInformationDataManager;
            _personalInformationUtil = personalInformationUtil;
            _userManager = userManager;
        }

        /// <summary>
        /// Returns a status whose Message is Success or Fail, following the data manager's result;
        /// refusals and errors are thrown instead.
        /// </summary>
        public PersonalInformationEliminationStatus DeletePersonalInformation(string idUser, ICredential userCredential)
        {
            try
            {
                int userId = GetIdUser(idUser);
                // A caller may not delete their own data. The localized message falls back to the
                // English default when the catalog has no entry.
                if (userCredential.UserId == userId)
                {
                    throw new Exception(ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetResourceOrDefault("PersonalInformation_Failed_Delete_Itself", "You can't eliminate your own information"));
                }

                bool res = _personalInformationDataManager.DeletePersonalIformation(userId, userCredential);

                return new PersonalInformationEliminationStatus()
                {
                    Status = res,
                    Message = res ? "Success" : "Fail",
                };
            }
            catch (FormatException)
            {
                // Reached when the id is neither a GUID nor an integer, such as abc. An id too
                // large for int raises OverflowException instead, and that is rethrown unchanged.
                throw new BaseException(PrireNor.Defs.BaseApplicationException.ENumberError.NUM_ERROR, "User id invalid");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the report as an in-memory file named PersonalInformation.json that holds UTF-8
        /// JSON of the user's data.
        /// </summary>
        public PersonalInformationReport GenerateRepor(string userId, ICredential credential)
        {
            PersonalInformationReport personalInformatonReport = new PersonalInformationReport();
            try
            {
                int userIdInt = GetIdUser(userId);

                // Negative integer input, such as -5, is rejected here before any permission
                // check.
                if (userIdInt < 0)
                {
                    throw new BaseException(PrireNor.Defs.BaseApplicationException.ENumberError.NUM_ERROR, "User id invalid");
                }

                // Access is granted when the caller's UserId is 1, when the caller holds role
                // 9998, or when the caller asks for their own report; anyone else gets a localized
                // refusal.
                if (credential.UserId != 1
                    && !credential.IsInRole(9998)
                    && credential.UserId != userIdInt)
                {
                    throw new Exception(ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetResourceOrDefault("PrivacyReport_UserWithoutPermissions", "You do not have permission to consult this information."));
                }

                var personalInfo = _personalInformationDataManager.GetPersonalInfo(userIdInt);

                var report = _personalInformationUtil.ProcessReport(personalInfo);

                personalInformatonReport.FileName = "PersonalInformation.json";
                personalInformatonReport.PersonalInformationFile = GetFile(report);

                return personalInformatonReport;
            }
            catch (FormatException)
            {
                throw new BaseException(PrireNor.Defs.BaseApplicationException.ENumberError.NUM_ERROR, "User id invalid");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A parseable GUID is looked up through the user manager and its numeric Id returned.
        /// Otherwise the text must be an integer, so 42 gives 42, while abc throws FormatException
        /// for the caller to translate.
        /// </summary>
        private int GetIdUser(string userId)
        {
            Guid guidempty;
            if (Guid.TryParse(userId, out guidempty))
            {
                return _userManager.getUser(guidempty).Id;
            }
            else
            {
                return int.Parse(userId);
            }
        }

        /// <summary>
        /// Returns the entity log entries of one attribute as a JSON array string, serialized from
        /// the list alone with the same date format as the full report.
        /// </summary>
        public String GenerateReporEntityLog(string entityName, string attribName, int surrogateKey)
        {
            PersonalInformationReport personalInformatonReport = new PersonalInformationReport();
            try
            {
                ValidateParameters(entityName, attribName, surrogateKey);

                var entityLogInfo = _personalInformationDataManager.GetEntityLog(entityName, attribName, surrogateKey);

                var report = _personalInformationUtil.ProcessReportEntityLog(entityLogInfo);

                return SerializeData(report.EntityLogs);
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Both names must be non-null and non-empty; otherwise ArgumentException is thrown and
        /// nothing reaches the data manager.
        /// </summary>
        private void ValidateParameters(string entityName, string attribName, int surrogateKey)
        {
            if (string.IsNullOrEmpty(entityName) || string.IsNullOrEmpty(attribName))
            {
                throw new ArgumentException("One of the arguments provided to a method is not valid.");
            }
        }

        private byte[] GetFile(PersonalInformationData report)
        {
            string stringReport = SerializeData(report);

            return Encoding.UTF8.GetBytes(stringReport);
        }

        /// <summary>
        /// Dates are written month/day/year with 24-hour time, so 21:05:03 on day 7 of month 3
        /// becomes 03/07/yyyy 21:05:03 with a four-digit year, and no time zone is recorded.
        /// </summary>
        private static string SerializeData(Object report)
        {
            var settings = new JsonSerializerSettings();
            
            settings.DateFormatString = "MM/dd/yyyy HH:mm:ss";
            
            return JsonConvert.SerializeObject(report, settings);
        }

        /// <summary>
        /// Checks the names as GenerateReporEntityLog does, then leaves the anonymizing to the data
        /// manager; nothing is returned, so a failure shows only as an exception.
        /// </summary>
        public void AnonymizeEntityLog(string entityName, string attribName, int surrogateKey)
        {
            try
            {
                ValidateParameters(entityName, attribName, surrogateKey);

                _personalInformationDataManager.AnonymizeEntityLog(entityName, attribName, surrogateKey);
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
