using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Integration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.UtilCommon;

namespace Prirenor.DataServices.Integration
{
    /// <summary>
    /// Database operations for input mail integration
    /// </summary>
    public sealed class EMailDataFacade : BaseDataFacade
    {
        internal EMailDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Gets all mails not processed
        /// </summary>
        /// <returns>List of mail integration data</returns>
        public List<EMailIntegrationData> GetNotProcessedMails()
        {
            // Returns new mails (status 0) and mails with status 10 that have fewer than 3 tries.
            // Reaching 3 tries removes a mail from retry.
            return this._persistenceManager.Query<EMailIntegrationData>("status = 0 OR (status = 10 AND ProcessingTries < 3)");
        }

        /// <summary>
        /// Check if email exists on database
        /// </summary>
        /// <param name="id">Email id</param>
        /// <returns>Wether email exists or not</returns>
        public bool MailExistsOnDB(string id)
        {
            List<VisionParameter> parameters = new List<VisionParameter> { new VisionParameter("@mailId", EDataType.VarChar, 0, id) };
            return (this._persistenceManager.Query<EMailIntegrationData>("mailId = @mailId", parameters).Count > 0);
        }

        /// <summary>
        /// Gets processing tries for processed email
        /// </summary>
        /// <param name="idEmail">Email id</param>
        /// <returns>Number of processing tries</returns>
        public int ProcessingTries(int idEmail)
        {
            return this._persistenceManager.Load<EMailIntegrationData>(idEmail).ProcessingTries;
        }

        /// <summary>
        /// Save email and attachment on database
        /// </summary>
        /// <param name="data">Email data</param> 
        public void SaveEmail(EMailIntegrationData data)
        {
            this._persistenceManager.CreateEntity(data);
        }

        /// <summary>
        /// Update status of an email
        /// </summary>
        /// <param name="idEmail">Email Id</param>
        /// <param name="status">Email status</param>
        public void UpdateStatus(int idEmail, int status)
        {
            EMailIntegrationData mail = this._persistenceManager.Load<EMailIntegrationData>(idEmail);
            mail.Status = status;
            
            //if it was being processed then it means it has been tried again
            if (status == (int)EMailStatus.BeingProcessed)
                    mail.ProcessingTries++;
            this._persistenceManager.Update(mail);
        }

        /// <summary>
        /// Prevents further processing tries for an email
        /// </summary>
        /// <param name="idEmail">Email Id</param>
        public void DoNoMoreTries(int idEmail)
        {
            EMailIntegrationData mail = this._persistenceManager.Load<EMailIntegrationData>(idEmail);
            // Setting the count to 3 meets the retry limit used by GetNotProcessedMails.
            mail.ProcessingTries = 3;
            this._persistenceManager.Update(mail);
        }

        /// <summary>
        /// Gets an email by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EMailIntegrationData GetEmailById(int id)
        {
            using (IDataProvider dataAccessProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                const string sql = "SELECT * FROM BAEMAILINTEGRATIONDATA WHERE idEmail = @id";

                dataAccessProvider.AddParameter("@id", EDataType.Int, 0, id);
                DataSet dataSet = dataAccessProvider.RunQuery(sql, "DATA");

                if (UtilCommons.IsNull(dataSet))
                {
                    return null;
                }

                if (dataSet.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                DataRow row = dataSet.Tables[0].Rows[0];
                if (row == null)
                {
                    return null;
                }

                // The cast to byte[] throws when body is DBNull. The other columns fall back to
                // defaults.
                return new EMailIntegrationData()
                {
                    Id = UtilCommons.NullToInt(row["idEmail"],0),
                    Body = (byte[])row["body"],
                    Subject = UtilCommons.NullToString(row["subject"],""),
                    FromAddress = UtilCommons.NullToString(row["fromAddress"],""),
                    ReadDate = UtilCommons.NullToDateTime(row["readDate"]),
                    ProcessingTries = UtilCommons.NullToInt(row["processingTries"],0),
                    Status = UtilCommons.NullToInt(row["status"],0),
                    MailId = UtilCommons.NullToString(row["mailId"],""),
                };
            }
        }
    }
}
