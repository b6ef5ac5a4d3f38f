/*
 * Reads, inserts, updates and deletes job schedule rows in a table that a subclass names in
 * InitializeMembersInternal, which the constructor runs before any query. Each method puts the
 * table name into SQL that uses positional ? placeholders. It then opens its own data provider in
 * a using block, adds the parameters in placeholder order and runs the statement. Optional
 * schedule fields are passed with a flag that is set when the value is absent or not positive,
 * together with a 0 or default value. Inserts return the new identity, or throw
 * CSchedulerException when none above zero comes back.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Scheduler.Job.DA
{
    public abstract class CJobScheduleAdapterDA : IDisposable
    {
        #region Protected Members

        /// <summary>
        /// Starts as (JobContentType)(-1) and keeps that value unless InitializeMembersInternal
        /// assigns one; GetJobSchedule compares it with JobContentType.Data to decide the select
        /// list.
        /// </summary>
        protected JobContentType m_eContentType = (JobContentType)(-1);

        /// <summary>
        /// Table name of the object this provider is configured for.
        /// </summary>
        protected string m_sDBJobScheduleTableName;

        /// <summary>
        /// Sets dataservice and tablename in the instance.
        /// </summary>
        protected abstract void InitializeMembersInternal();

        #endregion Protected Members

        #region Public Properities

        public JobContentType ContentType
        {
            get
            {
                return m_eContentType;
            }
        }

        private bool m_bDisposed = false;

        #endregion Public Properities

        #region Public Methods

        /// <summary>
        /// Calling the abstract initializer from the base constructor means the subclass override
        /// runs before the subclass constructor body, so the override cannot rely on anything that
        /// body assigns.
        /// </summary>
        public CJobScheduleAdapterDA()
        {
            InitializeMembersInternal();
        }

        /// <summary>
        /// Only records that Dispose ran; every data method creates and disposes its own provider,
        /// so no connection is held between calls.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }

        }

        /// <summary>
        /// Given a JobSchedule Unique Identifier, retrieves all related data to the JobSchedule.
        /// </summary>
        /// <param name="Id">JobSchedule Unique Identifier.</param>
        /// <returns>Data Table containing job schedule's data.</returns>        
        public DataTable GetJobSchedule(int Id)
        {
            // {0} takes an optional extra select-list entry and {1} the configured table name; the
            // single ? takes the schedule id.
            string sCommand =
                "SELECT idJobSchedule, idJob,  schName, schRecurring,  schOccurs, schStartDate, schEndDate,  idSchType, SchTypeValue,  schWeeklyMask, schMonthlyFrequency, idMonthlyWeekday,  idJobSchFrequency, schFrequencyTime{0}  FROM {1}  WHERE idJobSchedule = ? ";

            string sAuxTable = String.Empty;

            // For Data content the select list gains a dplyJobSchedule column; for any other
            // content type {0} becomes empty.
            if (ContentType == JobContentType.Data)
            {
                sAuxTable = ", dplyJobSchedule ";
            }
            sCommand = String.Format(sCommand, sAuxTable, m_sDBJobScheduleTableName);

            // The result table is requested as JOBSCHEDULE and read back by that same name, so
            // both strings must change together.
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Set Parameters clause
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, Id);

                // Return Data Set
                return dataProvider.RunQuery(sCommand, "JOBSCHEDULE").Tables["JOBSCHEDULE"];
            }
        }

        /// <summary>
        /// Inserts a job schedule record in the database.
        /// </summary>
        /// <returns>The identity value of the new inserted record.</returns>        
        public int AddJobSchedule(Prirenor.Interfaces.Jobs.JobScheduleParameters jobScheduleParameters)
        {
            Prirenor.Interfaces.Jobs.JobScheduleParameters par = jobScheduleParameters;
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Thirteen columns and thirteen ? placeholders; the AddParameter calls below
                // follow the column order one for one, so reordering either list puts values in
                // the wrong columns.
                string sCommand = "INSERT INTO {0}  ( idJob , schName , schRecurring , schStartDate ,  schWeeklyMask, schOccurs, schMonthlyFrequency, idMonthlyWeekday,  idJobSchFrequency, schFrequencyTime, idSchType, schTypeValue,  schEndDate)  VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? )";
                sCommand = string.Format(sCommand, m_sDBJobScheduleTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, par.IdJob);
                dataProvider.AddParameter("@schName", EDataType.NText, 26, par.SchName);
                dataProvider.AddParameter("@schRecurring", EDataType.Boolean, 1, par.SchRecurring);
                dataProvider.AddParameter("@schStartDate", EDataType.DateTime, 4, par.SchStartDate);
                dataProvider.AddParameter("@schWeeklyMask", EDataType.Text, 7, par.WeeklyMask);
                // From here on each optional field passes a flag that is true when the option is
                // None, plus the value or 0 as a fallback; SchOccurs None gives (true, 0) and
                // Some(5) gives (false, 5).
                dataProvider.AddParameter("@schOccurs", EDataType.Int, 0, par.SchOccurs.IsNone, par.SchOccurs.IfNone(0));
                dataProvider.AddParameter("@schMonthlyFrequency", EDataType.Int, 1, par.MonthlyFrequency.IsNone, par.MonthlyFrequency.IfNone(0));
                dataProvider.AddParameter("@idMonthlyWeekday", EDataType.Int, 1, par.IdMonthlyWeekday.IsNone, par.IdMonthlyWeekday.IfNone(0));
                dataProvider.AddParameter("@idJobSchFrequency", EDataType.Int, 1, par.IdJobSchFrequency.IsNone, par.IdJobSchFrequency.IfNone(0));
                dataProvider.AddParameter("@schFrequencyTime", EDataType.Int, 0, par.FrequencyTime.IsNone, par.FrequencyTime.IfNone(0));
                // Unlike the other options, idSchType is also flagged when present but not
                // positive: Some(3) gives (false, 3), Some(0) gives (true, 0) and None gives
                // (true, 0).
                dataProvider.AddParameter("@idSchType", EDataType.Int, 0, par.IdSchType.Match(value => value <= 0, () => true), par.IdSchType.IfNone(0));
                dataProvider.AddParameter("@schTypeValue", EDataType.Int, 0, par.SchTypeValue.IsNone, par.SchTypeValue.IfNone(0));
                // An absent end date is flagged and paired with default(DateTime), which equals
                // DateTime.MinValue, the same value UpdateJobScheduleData flags as no end date.
                dataProvider.AddParameter("@schEndDate", EDataType.DateTime, 4, par.SchEndDate.IsNone, par.SchEndDate.IfNone(default(DateTime)));

                //***- Get Identity -***//
                var idIdentifier = m_sDBJobScheduleTableName == "JOBSCHEDULE" ? "idJobSchedule" : "idCustomJobSchedule";
                // The identity column depends on the table: exactly JOBSCHEDULE uses
                // idJobSchedule, and any other configured table uses idCustomJobSchedule.
                var identity = new AppTableIdentity(m_sDBJobScheduleTableName, idIdentifier);
                var newId = dataProvider.RunInsertIdentity(sCommand, identity);
                // An identity of 0 or less is treated as an insert whose key is unknown and ends
                // in CSchedulerException with the UnknownError number and a resource message.
                if (newId > 0)
                {
                    return newId;
                }
                throw new CSchedulerException(BaseApplicationException.ENumberError.UnknownError, CResources.GetResourceString("CJobSchDA_NoIdentity", "CJobScheduleDA - Row Inserted, but identity value is unknown."));
            }
        }

        /// <summary>
        /// Updates a job schedule record".
        /// </summary>
        public bool UpdateJobScheduleData(
            int idJobSchedule,
            int idJob,
            string sSchName,
            bool bSchRecurring,
            int iSchOccurs,
            DateTime dtSchStartDate,
            DateTime dtSchEndDate,
            int idSchType,
            int iSchTypeValue,
            string sWeeklyMask,
            int iMonthlyFrequency,
            int idMonthlyWeekday,
            int idJobSchFrequency,
            int iFrequencyTime)
        {
            // The SET list takes thirteen values and the WHERE clause the fourteenth, so
            // idJobSchedule is added after all the SET parameters.
            string sCommand = "UPDATE {0} SET idJob = ?, schName = ?, schRecurring = ?, schStartDate = ?,  schWeeklyMask = ?, schOccurs = ?, schMonthlyFrequency = ?, idMonthlyWeekday = ?,  idJobSchFrequency = ?, schFrequencyTime = ?, idSchType = ?, schTypeValue = ?,  schEndDate = ?  WHERE idJobSchedule = ?";
            sCommand = String.Format(sCommand, m_sDBJobScheduleTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataProvider.AddParameter("@schName", EDataType.NText, 26, sSchName);
                dataProvider.AddParameter("@schRecurring", EDataType.Boolean, 1, bSchRecurring);
                dataProvider.AddParameter("@schStartDate", EDataType.DateTime, 4, dtSchStartDate);
                dataProvider.AddParameter("@schWeeklyMask", EDataType.Text, 7, sWeeklyMask);
                // Plain values stand in for options here: any int of 0 or less is flagged, so
                // iSchOccurs 0 passes (true, 0) and 4 passes (false, 4); the end date is flagged
                // when it equals DateTime.MinValue.
                dataProvider.AddParameter("@schOccurs", EDataType.Int, 0, iSchOccurs <= 0, iSchOccurs);
                dataProvider.AddParameter("@schMonthlyFrequency", EDataType.Int, 1, iMonthlyFrequency <= 0, iMonthlyFrequency);
                dataProvider.AddParameter("@idMonthlyWeekday", EDataType.Int, 1, idMonthlyWeekday <= 0, idMonthlyWeekday);
                dataProvider.AddParameter("@idJobSchFrequency", EDataType.Int, 1, idJobSchFrequency <= 0, idJobSchFrequency);
                dataProvider.AddParameter("@schFrequencyTime", EDataType.Int, 0, iFrequencyTime <= 0, iFrequencyTime);
                dataProvider.AddParameter("@idSchType", EDataType.Int, 0, idSchType <= 0, idSchType);
                dataProvider.AddParameter("@schTypeValue", EDataType.Int, 0, iSchTypeValue <= 0, iSchTypeValue);
                dataProvider.AddParameter("@schEndDate", EDataType.DateTime, 4, dtSchEndDate == DateTime.MinValue, dtSchEndDate);
                dataProvider.AddParameter("@idJobSchedule", EDataType.Int, 0, idJobSchedule);

                // Returns true whenever RunQuery returns, even if no row had that id; failures
                // reach the caller only as exceptions from the provider.
                dataProvider.RunQuery(sCommand);
                return true;
            }
        }

        /// <summary>
        /// Deletes a Jobschedule.
        /// </summary>
        /// <param name="idJobSchedule">idJobSchedule</param>
        public bool DeleteJobSchedule(int idJobSchedule)
        {
            // Removes the row keyed by idJobSchedule from the configured table and returns true
            // once RunQuery returns, whether or not such a row existed.
            string sCommand = "DELETE FROM {0} WHERE idJobSchedule = ?";
            sCommand = String.Format(sCommand, m_sDBJobScheduleTableName);

            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJobSchedule);
                dataProvider.RunQuery(sCommand);
                return true;
            }
        }

        #endregion Public Methods
    }
}
