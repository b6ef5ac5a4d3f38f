using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using Prirenor.DA;
using Prirenor.Trace.DA;

namespace Prirenor.Trace
{
    /// <summary>
    /// This class act as a atomic data source. It use SQL Server data provider
    /// </summary>
    internal sealed class TraceDAManager : ITraceSourceManager
    {
        //Da trace class
        private TraceDA m_oTraceDA;
        //Control dispose
        private bool m_bDisposed;
        #region Contructor and dispose

        /// <summary>
        /// Constructor Class
        /// </summary>
        public TraceDAManager(CConfiguration oConfiguration)
        {
            // The data-access object is owned here and disposed with this manager.
            m_oTraceDA = new TraceDA(oConfiguration);
        }

        ///<summary>
        ///Implementation of Idisposable
        ///</summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// No idisposable calss
        /// </summary>
        private void Dispose()
        {
            if (!m_bDisposed)
            {
                m_oTraceDA.Dispose();
                m_bDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region Specific members

        /// <summary>
        /// Create a new Trace
        /// </summary>
        /// <param name="oTrace">Trace to create</param>
        /// <returns>instance of the Trace created</returns>
        public TraceVO CreateTrace(TraceVO oTrace)
        {
            return InternalCreateTrace(oTrace);
        }

        /// <summary>
        /// Gets an instance of the trace
        /// </summary>
        /// <param name="iTraceId">Identifier of the trace</param>
        /// <returns>TraceVO</returns>
        public TraceVO GetTrace(int iTraceId)
        {
            TraceVO oTrace = null;
            // Null is returned when no row matches the id, so callers that read Settings from the
            // result must have checked existence.
            DataTable dtTrace = m_oTraceDA.GetTrace(iTraceId);
            if (dtTrace.Rows.Count > 0)
            {
                oTrace = BuildInstance(dtTrace.Rows[0]);
            }
            return oTrace;
        }

        /// <summary>
        /// Gets tje first instance in the database
        /// </summary>
        /// <returns>TraceVO</returns>
        public TraceVO GetTrace()
        {
            return GetTrace(false);
        }

        /// <summary>
        /// Gets tje first instance in the database
        /// </summary>
        /// <param name="validate">Do the instance must be validate in their configuration file</param>
        /// <returns>TraceVO</returns>
        public TraceVO GetTrace(bool validate)
        {
            TraceVO oTrace = null;

            DataTable dtTrace = m_oTraceDA.GetTrace();
            if (dtTrace.Rows.Count > 0)
            {
                oTrace = BuildInstance(dtTrace.Rows[0]);
                // On a name mismatch, levels other than Off are copied from the stored row onto
                // the default list before saving, so traces still registered keep their level.
                if (validate && !ValidateTraceConfiguration(oTrace.Settings, TraceConfiguration.GetDefaultConfiguration()))
                {
                    TraceVO newTrace = new TraceVO(oTrace.Id, TraceConfiguration.GetDefaultConfiguration());
                    loadOldConfiguration(oTrace.Id, newTrace);
                    oTrace = ModifyTrace(oTrace.Id, newTrace);
                }
            }
            else
            {
                // No row at all creates one with every registered trace Off.
                oTrace = CreateTrace(new TraceVO(0, TraceConfiguration.GetDefaultConfiguration()));
            }

            return oTrace;
        }

        /// <summary>
        /// Modify a atomic instance
        /// </summary>
        /// <param name="iIdTrace">Identifier of the trace to modify</param>
        /// <param name="oTrace">Instance with new values to modify</param>
        /// <returns>TraceVO</returns>
        public TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace)
        {
            // Existence is checked here and again in InternalModifyTrace; a row removed in between
            // still throws there.
            if (m_oTraceDA.ExistsTraceId(iIdTrace))
            {
                TraceVO upOldTrace = GetTrace(iIdTrace);
                return InternalModifyTrace(upOldTrace, iIdTrace, oTrace);
            }
            else
            {
                throw new Exception("TraceVOManager Modify - Trace doesn't exists.");
            }
        }

        /// <summary>
        /// Remove a atomic instance
        /// </summary>
        /// <param name="iTraceId">Identifier of the traceto remove</param>
        public void RemoveTrace(int iTraceId)
        {
            if (m_oTraceDA.ExistsTraceId(iTraceId))
            {
                TraceVO upOldTrace = GetTrace(iTraceId);
                // The delete runs on m_oTraceDA, not on dp, so this transaction is only what dp
                // itself enrolls.
                using (IDataProvider dp = TraceDA.CreateNewDataProvider(m_oTraceDA.DBConfiguration))
                {
                    try
                    {
                        dp.BeginTransaction();
                        m_oTraceDA.DeleteTrace(iTraceId);
                        dp.Commit();
                    }
                    catch (Exception e)
                    {
                        dp.Rollback(true);
                        // The original exception is kept as inner exception with its message in
                        // the text.
                        throw new Exception(String.Format("Unable to remove Trace {0}. {1}", iTraceId, e.Message), e);
                    }
                }
            }
            else
            {
                throw new Exception("TraceVOManager Remove - Trace doesn't exists.");
            }
        }

        /// <summary>
        /// Gets the row of a atomic trace type
        /// </summary>
        /// <param name="sName">Name atomic trace</param>
        /// <returns>TraceSettingsObject instance</returns>
        public TraceSettingsObject GetTraceRowType(string sName)
        {
            bool upload = false;
            TraceVO returnTrace = GetTrace();
            TraceSettingsObject toReturn = returnTrace.Settings.Find(sName);
            if (toReturn == null)
            {
                // An unknown trace name is added at Info and stored immediately.
                toReturn = new TraceSettingsObject(sName, TraceLevel.Info);
                upload = true;
                returnTrace.Settings.TraceSettings.Add(toReturn);
            }

            if (upload)
            {
                ModifyTrace(returnTrace.Id, returnTrace);
            }

            return toReturn;
        }

        /// <summary>
        /// Only the last default name decides the result: the flag is overwritten on each outer
        /// pass, so an earlier missing name is not remembered. Order does not matter.
        /// </summary>
        private bool ValidateTraceConfiguration(TraceConfiguration DbConfig, TraceConfiguration DefaultConfig)
        {

            bool bValidate = true;
            if (DbConfig.TraceSettings.Count < DefaultConfig.TraceSettings.Count)
                bValidate = false;
            else
            {
                foreach (TraceSettingsObject defTrace in DefaultConfig.TraceSettings)
                {
                    foreach (TraceSettingsObject dbTrace in DbConfig.TraceSettings)
                    {
                        if (defTrace.TraceName == dbTrace.TraceName)
                        {
                            bValidate = true;
                            break;
                        }
                        else
                            bValidate = false;
                    }
                }
            }

            return bValidate;
        }

        /// <summary>
        /// Verify the existence of the trace
        /// </summary>
        /// <returns>true exist, false exist</returns>
        public bool ExistsTrace()
        {
            return m_oTraceDA.ExistsTrace();
        }

        /// <summary>
        /// Internal create trace
        /// </summary>
        /// <param name="oTrace">Trace to create</param>
        /// <returns>TraceVO</returns>
        private TraceVO InternalCreateTrace(TraceVO oTrace)
        {
            // The database id comes from AddTrace and the row is reread, so the returned instance
            // reflects what was stored.
            int iIdTrace = m_oTraceDA.AddTrace(oTrace.Settings.WriteDocument());
            return GetTrace(iIdTrace);
        }

        /// <summary>
        /// Modify a atomic instance
        /// </summary>
        /// <param name="upOldTrace">Old trace form database</param>
        /// <param name="iIdTrace">Identifier of the Trace to modify</param>
        /// <param name="oTrace">Instance vo with new data</param>
        /// <returns>Modified TraceVO</returns>
        private TraceVO InternalModifyTrace(TraceVO upOldTrace, int iIdTrace, TraceVO oTrace)
        {
            if (m_oTraceDA.ExistsTraceId(iIdTrace))
            {
                TraceVO toReturn;
                if ((iIdTrace == upOldTrace.Id) && oTrace.Settings.Equals(upOldTrace.Settings))
                {
                    toReturn = upOldTrace;
                }
                else
                {
                    // UpdateTrace receives no id, so which row is changed is decided by TraceDA.
                    m_oTraceDA.UpdateTrace(oTrace.Settings.WriteDocument());
                    toReturn = new TraceVO(iIdTrace, oTrace.Settings);
                }
                return toReturn;
            }
            else
            {
                throw new Exception("TraceVOManager Remove - Trace doesn't exists.");
            }
        }

        /// <summary>
        /// Build a instance of the TraceVO class
        /// </summary>
        /// <param name="drTrace">Row of database</param>
        /// <returns>TraceVO instance</returns>
        private TraceVO BuildInstance(DataRow drTrace)
        {
            string trace = string.Empty;
            // A null, DBNull or zero-length blob makes the row be deleted and replaced by a new
            // default row with a new id.
            if ((drTrace["BaTraceFile"] == null) || (drTrace["BaTraceFile"] == DBNull.Value)
                || ((byte[])drTrace["BaTraceFile"]).Length == 0)
            {
                // Add the section if not exists
                TraceConfiguration config;
                config = TraceConfiguration.GetDefaultConfiguration();
                TraceVO returnInstance = new TraceVO(0, config);
                m_oTraceDA.DeleteTrace(Convert.ToInt32(drTrace["idBATrace"]));
                return CreateTrace(returnInstance);
            }

            // The blob is decoded as UTF-8 before parsing; a document saved in another encoding
            // may fail to load.
            trace = (System.Text.Encoding.UTF8.GetString((byte[])drTrace["BaTraceFile"]));
            return new TraceVO(Convert.ToInt32(drTrace["idBATrace"]),
                TraceConfiguration.ReadDocument(trace));
        }

        private void loadOldConfiguration(int iIdTrace, TraceVO oTrace)
        {
            if (m_oTraceDA.ExistsTraceId(iIdTrace))
            {
                TraceConfiguration tc = GetTrace(iIdTrace).Settings;
                foreach (TraceSettingsObject oldTraceType in tc.TraceSettings)
                {
                    // Off entries are skipped because the new defaults are already Off.
                    if (oldTraceType.Level != TraceLevel.Off)
                    {
                        foreach (TraceSettingsObject newTraceType in oTrace.Settings.TraceSettings)
                        {
                            // Matching is by exact name; stored traces no longer registered are
                            // dropped.
                            if (oldTraceType.TraceName.Equals(newTraceType.TraceName))
                                newTraceType.Level = oldTraceType.Level;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("TraceVOManager Modify - Trace doesn't exists.");
            }
        }
        #endregion
    }
}
