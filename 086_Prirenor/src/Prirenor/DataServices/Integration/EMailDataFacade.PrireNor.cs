using System.Collections.Generic;
using System.Data;
using PrireNor.BusinessEntities.Integration;
using PrireNor.Commons;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Trace;
using Vision.Persistence.Parameter;

namespace PrireNor.DataServices.Integration
{
    /// <summary>
    /// Represents the eMail Data Facade
    /// </summary>
    public sealed class EMailDataFacade : BaseDataFacade
    {
        #region Constructors

        internal EMailDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets all the not processed mails.
        /// </summary>
        /// <returns>List of not processed existing mails</returns>   
        public List<EMailIntegrationData> GetNotProcessedMails()
        {
            // A mail is pending when its status is 0, or when its status is 10 and it has been
            // tried fewer than 3 times. Three is the retry ceiling shared with DoNoMoreTries.
            return _persistenceManager.Query<EMailIntegrationData>("status = 0 OR (status = 10 AND ProcessingTries < 3)");
        }

        /// <summary>
        /// Checks if a mail was already saved.
        /// </summary>
        /// <param name="id">referred to Message-ID mail property.</param>
        /// <returns>True if already exists</returns>   
        public bool MailExistsOnDB(string id)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            // The id is passed as a parameter rather than formatted into the clause, so quotes in
            // a Message-ID cannot change the query.
            parameters.Add(new VisionParameter("@mailId", EDataType.NVarChar, 0, id));

            // Any number of matches counts as existing, so duplicate rows for one Message-ID still
            // return true.
            List<EMailIntegrationData> mails = _persistenceManager.Query<EMailIntegrationData>("mailId = @mailId", parameters);
            if (mails.Count > 0)
            {
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Gets the number of processing tries of a mail.
        /// </summary>
        /// <param name="idEmail">id Email</param>
        /// <returns>The number of processing tries</returns>   
        public int ProcessingTries(int idEmail)
        {
            // The loaded entity is dereferenced directly, so an id with no row fails here instead
            // of returning a count.
            return _persistenceManager.Load<EMailIntegrationData>(idEmail).ProcessingTries;
        }

        /// <summary>
        /// Saves a new email with the given data.
        /// </summary>
        /// <param name="data">An EmailIntegrationData instance.</param>
        public void SaveEmail(EMailIntegrationData data)
        {
            _persistenceManager.CreateEntity(data);
        }

        /// <summary>
        /// change the status for a message.
        /// </summary>
        /// <param name="idEmail">id Email</param>
        /// <param name="status">status</param>
        public void UpdateStatus(int idEmail, int  status)
        {
            EMailIntegrationData emailIntegrationData = _persistenceManager.Load<EMailIntegrationData>(idEmail);
            // Only status 1 counts as a try. Other statuses are stored without touching the
            // counter.
            emailIntegrationData.Status = status;

            //Set one more try
            if (status == 1)
            {
                emailIntegrationData.ProcessingTries = emailIntegrationData.ProcessingTries + 1;
            }

            _persistenceManager.Update(emailIntegrationData);
        }

        /// <summary>
        /// Sets the maximum processing tries for a message so it is not retried.
        /// </summary>
        /// <param name="idEmail">id Email</param>
        public void DoNoMoreTries(int idEmail)
        {
            EMailIntegrationData emailIntegrationData = _persistenceManager.Load<EMailIntegrationData>(idEmail);
            // Setting the counter to the ceiling of 3 makes a status-10 mail fail the
            // ProcessingTries < 3 test in GetNotProcessedMails, so it is never picked up again.
            // Status is left unchanged.
            emailIntegrationData.ProcessingTries = 3;
            _persistenceManager.Update(emailIntegrationData);
        }

        #endregion
    }
}
