/*
 * Reads, inserts, updates and deletes job step rows in a table chosen by the subclass through
 * InitializeMembersInternal, which the constructor runs first. Each method puts the table name
 * into SQL with positional ? placeholders. It adds the parameters in that order on a provider it
 * opens and disposes itself, then runs the statement. On insert, step code passes through
 * TruncateJsCode to fit 2000 characters, while both update paths store it as given. Inserts return
 * the new identity or throw CSchedulerException.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job.DA
{
    public abstract class CJobStepAdapterDA : IDisposable
    {
        #region Protected Members

        /// <summary>
        /// Remains (JobContentType)(-1) unless InitializeMembersInternal sets it; GetJobStep checks
        /// it against JobContentType.Data.
        /// </summary>
        protected JobContentType m_eContentType = (JobContentType)(-1);

        /// <summary>
        /// Table name of the object this provider is configured for.
        /// </summary>
        protected string m_sDBJobStepTableName;

        /// <summary>
        /// Sets dataservice and tablename in the instance.
        /// </summary>
        protected abstract void InitializeMembersInternal();

        #endregion Protected Members

        #region Public Properties

        public JobContentType ContentType
        {
            get
            {
                return m_eContentType;
            }
        }
        #endregion Public Properties

        #region Public Methods
        private bool m_bDisposed = false;
        /// <summary>
        /// The abstract initializer runs here, before the subclass constructor body, so the
        /// override must not depend on values that body assigns.
        /// </summary>
        public CJobStepAdapterDA()
        {
            InitializeMembersInternal();
        }

        /// <summary>
        /// Sets the flag once; no connection outlives a call, since every method wraps its provider
        /// in a using block.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }
        }


        /// <summary>
        /// Given a JobStep Unique Identifier, retrieves all related data to the JobStep.
        /// </summary>
        /// <param name="Id">JobStep Unique Identifier.</param>
        /// <returns>Data Table containing job step data.</returns>        
        public DataTable GetJobStep(int Id)
        {
            // {0} is an optional extra select-list entry and {1} the step table; the single ?
            // takes the step id.
            string sCommand =
                "SELECT idJobStep, idJob,  jsName, jsDescription,   jsCode, idRunAsUser, jsOrder,  OnStepSuccess, OnStepFailure{0}  FROM {1}  WHERE idJobStep = ? ";

            string sAuxTable = string.Empty;

            // Only Data content adds the dplyJobStep column to the select list; otherwise {0} is
            // empty.
            if (ContentType == JobContentType.Data)
            {
                sAuxTable = ", dplyJobStep ";
            }
            sCommand = String.Format(sCommand, sAuxTable, m_sDBJobStepTableName);

            // The result table is requested and read as JOBSTEP, so both names must stay equal.
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Set Parameters clause
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, Id);

                // Return Data Set
                return dataProvider.RunQuery(sCommand, "JOBSTEP")
                                   .Tables["JOBSTEP"];
            }
        }


        /// <summary>
        /// Inserts a job step record in the database.
        /// </summary>
        /// <returns>The identity value of the new inserted record.</returns>        
        public int AddJobStep(
            int idJob,
            string sJSName,
            string sJSDescription,
            string sJSCode,
            int iOrder,
            int idRunAsUser,
            byte iOnStepSuccess,
            byte iOnStepFailure)
        {
            // Eight columns and eight placeholders, filled by the AddParameter calls below in the
            // same order.
            string sCommand = "INSERT INTO {0} ( idJob, jsName, jsDescription," +
                "    jsCode, jsOrder, idRunAsUser,    OnStepSuccess, OnStepFailure )" +
                "  VALUES" +
                "  ( ?, ?, ?, ?, ?, ?, ?, ? ) ";
            sCommand = String.Format(sCommand, m_sDBJobStepTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@IdJob", EDataType.Int, 0, idJob);
                dataProvider.AddParameter("@JsName", EDataType.NText, 26, sJSName);
                dataProvider.AddParameter("@JsDescription", EDataType.NText, 100, sJSDescription);
                // Step code goes through TruncateJsCode so that it fits the 2000-character
                // parameter size.
                dataProvider.AddParameter("@JsCode", EDataType.NText, 2000, TruncateJsCode(sJSCode));
                dataProvider.AddParameter("@JsOrder", EDataType.Int, 0, iOrder);
                // A run-as user id of 0 or less is flagged: 0 gives (true, 0), while 12 gives
                // (false, 12).
                dataProvider.AddParameter("@IdRunAsUser", EDataType.Int, 0, idRunAsUser <= 0, idRunAsUser);
                dataProvider.AddParameter("@OnStepSuccess", EDataType.Int, 0, iOnStepSuccess);
                dataProvider.AddParameter("@OnStepFailure", EDataType.Int, 0, iOnStepFailure);

                //***- Get Identity -***//
                var idIdentifier = m_sDBJobStepTableName == "JOBSTEP" ? "idJobStep" : "idCustomJobStep";
                // Exactly JOBSTEP uses idJobStep as its identity column; any other table uses
                // idCustomJobStep.
                var identity = new AppTableIdentity(m_sDBJobStepTableName, idIdentifier);
                int newId = dataProvider.RunInsertIdentity(sCommand, identity);
                // An identity of 0 or less means the key of the inserted row is unknown, so the
                // insert ends in CSchedulerException.
                if (newId > 0)
                {
                    return newId;
                }
                throw new CSchedulerException(BaseApplicationException.ENumberError.UnknownError,
                        CResources.GetResourceString("CJobStepDA_NoIdentity", "CJobStepDA - Row Inserted, but identity value is unknown."));
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged, and so is code of up to 2000 characters.
        /// </summary>
        private string TruncateJsCode(string sJSCode)
        {
            string sJSCodeTruncatedMessage = "  <br><br> The template exceeded the maximum number (2000) of characters, it may affect the content of the Email";
            if (string.IsNullOrEmpty(sJSCode))
            {
                return sJSCode;
            }

            // Longer code keeps its first 1880 characters, then the 112-character notice and the
            // 4-character suffix " ');"; a 2500-character input becomes 1880 + 112 + 4 = 1996
            // characters, within the limit.
            if (sJSCode.Length > 2000)
            {
                return sJSCode.Substring(0, (1880)) + sJSCodeTruncatedMessage + " ');";
            }
            else
            {
                return sJSCode;
            }
        }
        /// <summary>
        /// Updates a job step record.
        /// </summary>
        public bool UpdateJobStepData(
            int idJobStep,
            int idJob,
            string sJSName,
            string sJSDescription,
            int idJSRule,
            string sJSCode,
            int iOrder,
            int idRunAsUser,
            byte iOnStepSuccess,
            byte iOnStepFailure)
        {
            // The SET clause takes eight values and the WHERE clause the ninth, so @IdJobStep is
            // added last.
            string sCommand = "UPDATE {0} SET" +
                "   idJob = ?, jsName = ?, jsDescription = ?," +
                "    jsCode = ?, jsOrder = ?, idRunAsUser = ?," +
                "    OnStepSuccess = ?, OnStepFailure = ?" +
                "  WHERE idJobStep = ? ";
            sCommand = String.Format(sCommand, m_sDBJobStepTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@IdJob", EDataType.Int, 0, idJob);
                dataProvider.AddParameter("@JsName", EDataType.NText, 26, sJSName);
                dataProvider.AddParameter("@JsDescription", EDataType.NText, 100, sJSDescription);
                // The code is passed as given here, without the TruncateJsCode step that
                // AddJobStep applies.
                dataProvider.AddParameter("@JsCode", EDataType.NText, 2000, sJSCode);
                dataProvider.AddParameter("@JsOrder", EDataType.Int, 0, iOrder);
                dataProvider.AddParameter("@IdRunAsUser", EDataType.Int, 0, idRunAsUser <= 0, idRunAsUser);
                dataProvider.AddParameter("@OnStepSuccess", EDataType.Int, 0, iOnStepSuccess);
                dataProvider.AddParameter("@OnStepFailure", EDataType.Int, 0, iOnStepFailure);
                dataProvider.AddParameter("@IdJobStep", EDataType.Int, 0, idJobStep);
                // Reports true once RunQuery returns, however many rows changed.
                dataProvider.RunQuery(sCommand);
                return true;
            }
        }

        /// <summary>
        /// Update only job content.
        /// </summary>      
        public bool UpdateJsCode(int idJob, string jsCode)
        {
            // Keyed by idJob, so every step row of that job receives the same code, not just one
            // step.
            string sCommand = "UPDATE {0} SET jsCode = ? WHERE idJob = ? ";
            sCommand = String.Format(sCommand, m_sDBJobStepTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@JsCode", EDataType.NText, 2000, jsCode);
                dataProvider.AddParameter("@IdJob", EDataType.Int, 0, idJob);

                dataProvider.RunQuery(sCommand);
                return true;
            }
        }

        /// <summary>
        /// Deletes job step.
        /// </summary>
        /// <param name="idJobStep">idJobStep</param>
        public bool DeleteJobStep(int idJobStep)
        {
            // Deletes the single step row with this idJobStep from the configured table and
            // returns true after RunQuery.
            string sCommand = "DELETE FROM {0} WHERE idJobStep = ? ";
            sCommand = String.Format(sCommand, m_sDBJobStepTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJobStep);
                dataProvider.RunQuery(sCommand);
                return true;
            }
        }
        #endregion Public Methods
    }
}
