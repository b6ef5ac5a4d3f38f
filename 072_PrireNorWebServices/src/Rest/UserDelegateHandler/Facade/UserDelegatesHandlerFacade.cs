/*
 * Manages user delegations of workflow processes: listing a page of them, inserting one for one or
 * several processes, changing the end date, and deleting one. Each insert or update first runs
 * validation helpers that append ErrorMessageVO entries to a shared list. Only an empty list lets
 * the call reach UserDelegatesService, and a failed save adds one more entry. After a successful
 * change, a notification is built from resource templates in the delegate's culture, its
 * angle-bracket tokens are replaced, and it is mailed to the delegate's contact address. The
 * delegation manager's cache is then cleared for both the delegator and the delegate, and callers
 * get the error list back, where an empty list means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection;
using PrireNor.Web.Services.Rest.UserDelegateHandler.Model.ValueObject;
using Prirenor.Interfaces.UserDelegate;
using System.Text.RegularExpressions;
using PrireNor.Authentication.Service;
using PrireNor.Organization;
using PrireNor.Defs.Mail;
using PrireNor.Organization.UserDelegate;
using PrireNor.WFES;
using Prirenor.UtilCommon;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Facade
{
    /// <summary>
    /// Per the attribute, this class is the default implementation of IUserDelegatesHandlerFacade
    /// with a lifetime-scoped instance, so the injected services come from that scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class UserDelegatesHandlerFacade : IUserDelegatesHandlerFacade
    {        
        /// <summary>
        /// Concrete service that reads, inserts, updates and deletes delegations, and also answers
        /// the overlap checks used by validation.
        /// </summary>
        private readonly UserDelegatesService _userDelegateService;
        private readonly IMailService _mailService;
        private readonly IAuthenticationService _authenticationService;
        /// <summary>
        /// Holds per-user delegation data. The circular-reference check reads from it, and every
        /// successful change clears it for both users involved.
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;

        public UserDelegatesHandlerFacade(IMailService mailService, IAuthenticationService authenticationService, UserDelegatesService userDelegateService, IUserDelegationManager userDelegationManager)
        {
            this._mailService = mailService;
            this._authenticationService = authenticationService;
            this._userDelegateService = userDelegateService;
            this._userDelegationManager = userDelegationManager;
        }

        /// <summary>
        /// Gets the List User Delegates.
        /// </summary>
        /// <returns>List User Delegates</returns>
        public UserDelegatesPageInfo GetListUserDelegates(int idUser, PaginationInfo pagInfo, string orderType, string orderField)
        {
            var dataUserDelegates = _userDelegateService.GetListUserDelegates(idUser, pagInfo, orderType, orderField);
            // The page info passed in is returned next to the rows, so the caller gets back the
            // paging it asked for along with the data.
            return new UserDelegatesPageInfo(pagInfo, dataUserDelegates);
        }

        /// <summary>
        /// Inserts a delegation for several processes.
        /// </summary>
        /// <returns>Validation errors, empty when the delegation was saved</returns>
        public List<ErrorMessageVO> InsertUserMultiplesDelegates(int idUser, int idDelegate, string[] idsProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            //Only the days matter, so the start is moved to the beginning and the end to the end of its day
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            // An end picked as day D at 08:30 becomes D 23:59:59, so both the first and the last
            // chosen day are fully covered.
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

            // Every check runs and appends to the same list, so one request can report several
            // errors at once. Nothing is saved unless the list is empty.
            var validations = ValidateDelegationMultipleProcess(idUser, idDelegate, idsProcess, startDate, endDate, enableSub);
            if (validations.Count == 0)
            {
                // A false result from the service becomes one more list entry instead of an
                // exception, so the caller sees it like a validation error.
                bool success = _userDelegateService.InsertUserMultiplesDelegates(idUser, idDelegate, idsProcess, startDate, endDate, enableSub);

                if (!success)
                {
                    validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "problems -in-save"));
                }
                else
                {
                    // The delegate is passed first and the delegator second. The array overload
                    // lists every process name in the notice.
                    var emailData = FillContentMail(idDelegate, idUser, idsProcess, startDate, endDate);
                    // Mail goes out before the caches are cleared. SendMailByDelegation skips
                    // sending when the delegate has no contact address, and the insert still
                    // counts as saved.
                    SendMailByDelegation(emailData);
                    
                    //Clear Cache 
                    _userDelegationManager.ClearCache(idUser);
                    // Both ids are cleared because the new delegation changes data kept for the
                    // delegator and for the delegate.
                    _userDelegationManager.ClearCache(idDelegate);
                }
            }
            return validations;

        }

        /// <summary>
        /// Inserts a delegation for one process.
        /// </summary>
        /// <returns>Validation errors, empty when the delegation was saved</returns>
        public List<ErrorMessageVO> InsertUserDelegates(int idUser, int idDelegate, int idProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            //Only the days matter, so the start is moved to the beginning and the end to the end of its day
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);
            // Unlike the multi-process path, this validation has no circular-reference step. Only
            // date order, past dates, same user and range overlap are checked.
            var validations = ValidateDelegation(idUser, idDelegate, idProcess, startDate, endDate, enableSub);
            if (validations.Count == 0)
            {
                bool success = _userDelegateService.InsertUserDelegates(idUser, idDelegate, idProcess, startDate, endDate, enableSub);

                if (!success)
                {
                    validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "problems-in-save"));
                }
                else
                {
                    // Uses the int overload of FillContentMail, which puts the single process name
                    // into both subject and body.
                    var emailData = FillContentMail(idDelegate, idUser, idProcess, startDate, endDate);
                    SendMailByDelegation(emailData);
                    
                    //Clear Cache 
                    _userDelegationManager.ClearCache(idUser);
                    _userDelegationManager.ClearCache(idDelegate);
                }
            }
            return validations;

        }

        /// <summary>
        /// Update delegation information.
        /// </summary>
        /// <returns>Validation errors, empty when the delegation was updated</returns>
        public List<ErrorMessageVO> UpdateUserDelegates(int idDelegation, DateTime endDate, int enableSub)
        {
            //Only the days matter, so the end is moved to the end of its day
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59); 
            // Only the new end date is range-checked. The date-order, past-date and same-user
            // checks of the insert paths don't run on update.
            List<ErrorMessageVO> validations = ValidateUpdateRange(idDelegation, endDate);
            if (validations.Count == 0)
            {
                bool success = _userDelegateService.UpdateUserDelegates(idDelegation, endDate, enableSub);

                if (!success)
                {
                    validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "problems-in-update"));
                }
                else
                {
                    // The delegation is read back after the update, so the mail and the cache
                    // clearing use the stored users, process and dates rather than the arguments.
                    // The notice uses the same "sent" templates as an insert.
                    var delegationInfo = _userDelegateService.GetDelegation(idDelegation);

                    var emailData = FillContentMail(delegationInfo.IdDelegate, delegationInfo.IdUser, delegationInfo.IdProcess,
                        delegationInfo.StartDate, delegationInfo.EndDate);
                    SendMailByDelegation(emailData);

                    //Clear Cache 
                    _userDelegationManager.ClearCache(delegationInfo.IdUser);
                    _userDelegationManager.ClearCache(delegationInfo.IdDelegate);
                }
            }

            return validations;
        }

        /// <summary>
        /// Deletes the user delegates.
        /// </summary>
        /// <returns>Always true</returns>
        public bool DeleteUserDelegates(int idDelegation)
        {
            // The mail content is built before the delete call, from the delegation as it stands
            // before removal. The record is also read again here for the two user ids whose caches
            // are cleared.
            var emailData = FillContentDeleteMail(idDelegation);
            var delegation = _userDelegateService.GetDelegation(idDelegation);
            // Mail and cache clearing happen only when the service reports that the delete
            // succeeded.
            if (_userDelegateService.DeleteUserDelegates(idDelegation))
            {
                SendMailByDelegation(emailData);
                
                //Clear Cache 
                _userDelegationManager.ClearCache(delegation.IdUser);
                _userDelegationManager.ClearCache(delegation.IdDelegate);
            }
            return true;
        }
        #region mails

        /// <summary>
        /// Builds the deletion notice for the delegate, from the delete templates in the UI culture
        /// of the delegate's credential.
        /// </summary>
        private EmailUserDelegateData FillContentDeleteMail(int idDelegation)
        {
            var user = new PrireNor.Organization.CUserManager();

            var delegationInfo = _userDelegateService.GetDelegation(idDelegation);
            var userDelegate = user.getUser(delegationInfo.IdDelegate);
            var userDelegator = user.getUser(delegationInfo.IdUser);

            var credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(delegationInfo.IdDelegate);
            // Takes the first active definition returned for the process id. An empty result makes
            // the indexer throw, so the process must still be active.
            var processDef = (CProcessDefinition)CWorkflowManager.WfManager.getProcessDefinitionList(null, delegationInfo.IdProcess, PrireNor.Defs.EStatus.Active)[0];

            var nameProcess = processDef.DisplayName;
            var emailUser = userDelegate.UserPreferences.ContactEmail;
            


            // string.Format fills any {0} in the template with an empty string. The real values
            // come from the angle-bracket tokens replaced next.
            var subject = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_DeleteDelegationNotificationSubject", "", credential.CurrentUiCulture), "");
            var body = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_DeleteDelegationNotificationBody", "", credential.CurrentUiCulture), "");

            var subjectFinal = ReplaceTokens(subject, userDelegate, userDelegator, nameProcess, delegationInfo.StartDate, delegationInfo.EndDate);
            var bodyFinal = ReplaceTokens(body, userDelegate, userDelegator, nameProcess, delegationInfo.StartDate, delegationInfo.EndDate);
            // CRLF breaks become the two characters backslash and n, and tabs become single
            // spaces, so the body goes out as one physical line with escaped breaks.
            bodyFinal = bodyFinal.Replace("\r\n", "\\n");
            bodyFinal = bodyFinal.Replace("\t", " ");

            return new EmailUserDelegateData(subjectFinal, bodyFinal, emailUser);
        }

        /// <summary>
        /// Builds the new-delegation notice for several processes. Each string id goes through
        /// Int32.Parse, which throws on non-numeric text.
        /// </summary>
        private EmailUserDelegateData FillContentMail(int idDelegate, int idDelegator, string[] idsProcess, DateTime startDate, DateTime endDate)
        {
            var user = new PrireNor.Organization.CUserManager();

            var userDelegate = user.getUser(idDelegate);
            var userDelegator = user.getUser(idDelegator);

            var credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(idDelegate);

            var listProcess = new List<string>();
            foreach (var id in idsProcess)
            {
                var processDef = (CProcessDefinition)CWorkflowManager.WfManager.getProcessDefinitionList(null, Int32.Parse(id), PrireNor.Defs.EStatus.Active)[0];
                listProcess.Add(processDef.DisplayName);
            }

            var emailUser = userDelegate.UserPreferences.ContactEmail;
            var subject = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_SentDelegationNotificationSubject", "", credential.CurrentUiCulture), "");
            var body = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_SentDelegationNotificationBody", "", credential.CurrentUiCulture), "");
            
            // The subject lists the names separated by commas, and the body lists one per line.
            // The body's CRLF separators are escaped with the rest of the body, so processes A and
            // B end up as A, then a literal backslash-n, then B.
            var subjectFinal = ReplaceTokens(subject, userDelegate, userDelegator, string.Join(",", listProcess), startDate, endDate);
            var bodyFinal = ReplaceTokens(body, userDelegate, userDelegator, string.Join("\r\n", listProcess), startDate, endDate);
            bodyFinal = bodyFinal.Replace("\r\n", "\\n");
            bodyFinal = bodyFinal.Replace("\t", " ");

            return new EmailUserDelegateData(subjectFinal, bodyFinal, emailUser);
        }

        /// <summary>
        /// Single-process form of the new-delegation notice, with the same templates, culture and
        /// escaping as the array overload.
        /// </summary>
        private EmailUserDelegateData FillContentMail(int idDelegate, int idDelegator, int idProcess, DateTime startDate, DateTime endDate)
        {
            var user = new PrireNor.Organization.CUserManager();

            var userDelegate = user.getUser(idDelegate);
            var userDelegator = user.getUser(idDelegator);

            var credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(idDelegate);
            var processDef = (CProcessDefinition)CWorkflowManager.WfManager.getProcessDefinitionList(null, idProcess, PrireNor.Defs.EStatus.Active)[0];

            var nameProcess = processDef.DisplayName;
            var emailUser = userDelegate.UserPreferences.ContactEmail;
            var subject = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_SentDelegationNotificationSubject", "", credential.CurrentUiCulture), "");
            var body = string.Format(CResources.GetResourceString("CUserDelegation_DefaultValue_SentDelegationNotificationBody", "", credential.CurrentUiCulture), "");

            var subjectFinal = ReplaceTokens(subject, userDelegate, userDelegator, nameProcess, startDate, endDate);
            var bodyFinal = ReplaceTokens(body, userDelegate, userDelegator, nameProcess, startDate, endDate);
            bodyFinal = bodyFinal.Replace("\r\n", "\\n");
            bodyFinal = bodyFinal.Replace("\t", " ");

            return new EmailUserDelegateData(subjectFinal, bodyFinal, emailUser);
        }


        /// <summary>
        /// Replaces the tokens.
        /// </summary>
        /// <param name="sString">The text holding the tokens.</param>
        /// <param name="userDelegate">The delegate user.</param>
        /// <param name="userDelegator">The delegating user.</param>
        /// <param name="nameProcess">The process names.</param>
        /// <param name="starDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        private string ReplaceTokens(string sString, CUser userDelegate, CUser userDelegator, string nameProcess, DateTime starDate, DateTime endDate)
        {
            // Matching ignores case, so <FullName> and <fullname> are both replaced, and every
            // occurrence is replaced, not only the first. <fullName> stands for the delegate and
            // <delegator> for the delegating user.
            sString = Regex.Replace(sString, "<fullName>", userDelegate.FullName, RegexOptions.IgnoreCase);
            sString = Regex.Replace(sString, "<nameProcess>", nameProcess, RegexOptions.IgnoreCase);
            sString = Regex.Replace(sString, "<delegator>", userDelegator.FullName, RegexOptions.IgnoreCase);
            // Dates are formatted with ToLongDateString in the current thread culture, not the
            // credential culture used to pick the template.
            sString = Regex.Replace(sString, "<startDate>", starDate.ToLongDateString(), RegexOptions.IgnoreCase);
            sString = Regex.Replace(sString, "<endDate>",endDate.ToLongDateString(), RegexOptions.IgnoreCase);
            // <date> and <time> are the moment the text is built, not any date of the delegation.
            sString = Regex.Replace(sString, "<date>", DateTime.Now.ToShortDateString(), RegexOptions.IgnoreCase);
            sString = Regex.Replace(sString, "<time>", DateTime.Now.ToShortTimeString(), RegexOptions.IgnoreCase);

            return sString;

        }

        private void SendMailByDelegation(EmailUserDelegateData emailData)
        {
            // A null or empty contact address skips sending without adding any error or exception.
            if (!string.IsNullOrEmpty(emailData.EMailTo))
            {
                _mailService.SendEmailBasic(emailData.EMailTo, emailData.Subject, emailData.Body);
            }
        }
        #endregion


        #region Validations

        /// <summary>
        /// Validates a delegation for several processes.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idDelegate">The id delegate.</param>
        /// <param name="idsProcess">The ids processes.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        private List<ErrorMessageVO> ValidateDelegationMultipleProcess(int idUser, int idDelegate, string[] idsProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            // The checks run in this fixed order and none stops the others, so errors come back in
            // this order.
            List<ErrorMessageVO> validations = new List<ErrorMessageVO>();
            //Date validations
            ValidateDate(validations, startDate, endDate);
            //The same user validation
            ValidateSameUser(validations, idUser, idDelegate);
            //range date
            ValidateInsertRangeMultipleProcess(validations, idUser, idsProcess, startDate, endDate);
            //circular reference validation
            ValidateCircularReference(validations, idUser, idDelegate, idsProcess, startDate, endDate);
            return validations;
        }

        /// <summary>
        /// Validates the circular reference.
        /// </summary>
        /// <param name="validations">The validations.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="idDelegate">The id delegate.</param>
        /// <param name="idsProcesses">The ids processes.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        private void ValidateCircularReference(List<ErrorMessageVO> validations, int idUser, int idDelegate, string[] idsProcesses,
            DateTime startDate, DateTime endDate)

        {
            string processWithCircularReference = string.Empty;
            // Delegation data is fetched once for the delegator over the requested range and
            // reused for every process.
            UserDelegationData delegationCacheData = _userDelegationManager.GetDelegationDataForUserInRangeDate(idUser, startDate, endDate);

            // The string ids are parsed here with int.Parse, so a non-numeric id throws
            // FormatException instead of adding a validation entry.
            foreach (int idProcess in Array.ConvertAll(idsProcesses, s => int.Parse(s)))
            {
                if(delegationCacheData.DelegationsByProcess.ContainsKey(idProcess))
                {
                    // For each process the delegator already has data for, the delegate is
                    // searched among the keys of ParentDelegatingUsersIds. If user 5 is a key
                    // there for process 12 of user 7, then user 7 delegating process 12 to user 5
                    // gets that process reported.
                    var idReference = delegationCacheData.DelegationsByProcess[idProcess].ParentDelegatingUsersIds.Keys
                        .Where(k => k == idDelegate).FirstOrDefault();
                    // FirstOrDefault yields 0 when the delegate isn't among the keys, so 0 is read
                    // as "no match".
                    if (idReference != 0)
                    {
                        var processDefinition = (CProcessDefinition)CWorkflowManager.WfManager
                            .getProcessDefinitionList(null, idProcess, PrireNor.Defs.EStatus.Active)[0];
                        processWithCircularReference += processDefinition.DisplayName + ", ";
                    }
                }                
            }

            if (!string.IsNullOrEmpty(processWithCircularReference))
            {
                // Drops the trailing separator, so "Alpha, Beta, " becomes "Alpha, Beta". This is
                // reached only after at least one name plus ", " was added, so the length is at
                // least two.
                processWithCircularReference = processWithCircularReference.Remove(processWithCircularReference.Length - 2);
               // The fifth argument carries the affected process names for this error.
               validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "circular-reference", processWithCircularReference));
            }
        }


        /// <summary>
        /// Validates a delegation for one process.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idDelegate">The id delegate.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        private List<ErrorMessageVO> ValidateDelegation(int idUser, int idDelegate, int idProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            List<ErrorMessageVO> validations = new List<ErrorMessageVO>();
            //Date validations
            ValidateDate(validations, startDate, endDate);
            //The same user validation
            ValidateSameUser(validations, idUser, idDelegate);
            //range date
            ValidateInsertRange(validations, idUser, idProcess, startDate, endDate);
            return validations;

        }

        private void ValidateInsertRangeMultipleProcess(List<ErrorMessageVO> validations, int idUser, string[] idsProcess, DateTime startDate, DateTime endDate)
        {
             // The service returns one entry per conflicting process. An empty result means no
             // overlap and adds nothing.
             var ranges = _userDelegateService.ValidateInsertRangeMultipleProcess(idUser, idsProcess, startDate, endDate);
             var listProcess = "";
             if (ranges.Count != 0)
             {
                 foreach (var item in ranges)
                 {
                     listProcess = listProcess + item.ProcessName + ", ";
                 }

                 // The trailing ", " is removed the same way as in the circular-reference check.
                 listProcess = listProcess.Remove(listProcess.Length - 2);

                 validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "in-the-range-of-dates", listProcess));
             }
        }

        private void ValidateInsertRange(List<ErrorMessageVO> validations,int idUser, int idProcess, DateTime startDate, DateTime endDate)
        {
            // A true result from the service is treated as an overlapping delegation. Unlike the
            // multi-process form, no process name is attached.
            if (_userDelegateService.ValidateInsertRange(idUser,idProcess, startDate, endDate))
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "in-the-range-of-dates"));
            }
        }

        /// <summary>
        /// Validates the update range.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <param name="endDate">The end date.</param>
        private List<ErrorMessageVO> ValidateUpdateRange(int idDelegation, DateTime endDate)
        {
            var validations = new List<ErrorMessageVO>();
            // Uses the same convention, where true means a conflict, this time for the new end
            // date of an existing delegation.
            if (_userDelegateService.ValidateUpdateRange(idDelegation, endDate))
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "in-the-range-of-dates"));
            }

            return validations;
        }

        private void ValidateSameUser(List<ErrorMessageVO> validations, int idUser, int idDelegate)
        {
            // Delegating to oneself is rejected. The other checks still run and may add more
            // entries.
            if(idUser == idDelegate)
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "delegate-same-user"));
            }
        }

        private void ValidateDate(List<ErrorMessageVO> validations, DateTime startDate, DateTime endDate) 
        {
            // Equal dates pass. After the callers' normalization, a start and end on the same day
            // give 00:00:00 to 23:59:59.
            if (startDate > endDate)
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "startdate-greater-than-enddate"));
            }

            // The limit is one day before now, and starts are set to midnight, so a start of today
            // passes and yesterday fails. At 10:00 on day D the limit is 10:00 on D-1: D-1 00:00
            // is below it, while D 00:00 is not.
            if (startDate < DateTime.Now.AddDays(-1))
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "startdate-is-smaller"));
            }
            // The same limit applies to the end. An end dated yesterday sits at 23:59:59, which
            // stays above now minus one day throughout today, so it passes this check.
            if (endDate < DateTime.Now.AddDays(-1))
            {
                validations.Add(new ErrorMessageVO("Bad request", "400", "Validation", "enddate-is-smaller"));
            }
        } 


       
    }

    #endregion
}
