/*
 * Keeps the trace configuration as one database record that holds the serialized XML. Reads go
 * through BuildInstance, which parses the stored bytes or, when they are empty, deletes the record
 * and stores defaults. The parameterless GetTrace also creates a record when none exists. Changes
 * are written back through ModifyTrace, which skips the update when the old and new settings
 * compare equal. Dispose releases the data access object once.
 */
using System;
using System.Data;
using System.Text;
using Vision.Trace.DA;
using Vision.DA;


namespace Vision.Trace
{
    internal sealed class TraceDAManager : ITraceSourceManager, IDisposable
    {
        #region Variables
        private TraceDA m_oTraceDA;
        private bool m_bDisposed;
        #endregion

        #region Constructors

        public TraceDAManager(CConfiguration oConfiguration)
        {
            m_oTraceDA = new TraceDA(oConfiguration);
        }

        #endregion

        #region Implementation of IDisposable
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// The flag makes repeated calls harmless; the data access object is disposed only on the
        /// first call.
        /// </summary>
        private void Dispose()
        {
            if (!m_bDisposed) {
                m_oTraceDA.Dispose();
                m_bDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        public TraceVO CreateTrace(TraceVO oTrace)
        {
            return InternalCreateTrace(oTrace);
        }

        /// <summary>
        /// Only the first row is used, and null is returned when there is none; BuildInstance may
        /// recreate the record, so the result's Id can differ from iTraceId.
        /// </summary>
        public TraceVO GetTrace(int iTraceId)
        {
            TraceVO upInstance = null;

            // Check if DocumentType already exists
            DataTable traceRow = this.m_oTraceDA.GetTrace(iTraceId);
            if (traceRow.Rows.Count > 0) {
                upInstance = BuildInstance(traceRow.Rows[0]);
            }

            return upInstance;
        }

        public TraceVO GetTrace()
        {
            TraceVO upInstance = null;
            DataTable traceRow = this.m_oTraceDA.GetTrace();
            if (traceRow.Rows.Count > 0) {
                upInstance = BuildInstance(traceRow.Rows[0]);
                // A stored set that lacks a registered module name is overwritten with the
                // defaults, so every level is reset to Off.
                if (!ValidateTraceConfiguration(upInstance.Settings, TraceConfiguration.GetDefaultConfiguration())) {
                    upInstance = ModifyTrace(upInstance.Id, new TraceVO(upInstance.Id, TraceConfiguration.GetDefaultConfiguration()));
                }
            } else {
                // Id 0 is only a placeholder; the returned value carries the id that AddTrace
                // assigns.
                upInstance = CreateTrace(new TraceVO(0, TraceConfiguration.GetDefaultConfiguration()));
            }
            return upInstance;
        }
        /// <summary>
        /// The stored record is reread before the comparison, and an unknown id throws.
        /// </summary>
        public TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace)
        {
            if (m_oTraceDA.ExistsTraceId(iIdTrace)) {
                TraceVO upOldTrace = GetTrace(iIdTrace);
                return this.InternalModifyTrace(upOldTrace, iIdTrace, oTrace);
            } else {
                throw new Exception("TraceVOManager Modify - Trace doesn't exists.");
            }
        }

        public void RemoveTrace(int iTraceId)
        {
            if (m_oTraceDA.ExistsTraceId(iTraceId)) {
                TraceVO upo = GetTrace(iTraceId);

                using (var oDataProvider = TraceDA.CreateNewDataProvider(this.m_oTraceDA.DBConfiguration)) {
                    // Rollback runs before the rethrow, and the new exception keeps the original
                    // one as its inner exception, with its message appended.
                    try {
                        oDataProvider.BeginTransaction();
                        this.m_oTraceDA.DeleteTrace(iTraceId);
                        oDataProvider.Commit();
                    } catch (Exception ee) {
                        oDataProvider.Rollback();
                        throw new Exception(string.Format("Unable to remove Trace {0}. {1}", iTraceId, ee.Message), ee);
                    }
                }
            } else {
                throw new Exception("TraceVOManager Remove - Trace doesn't exists.");
            }
        }

        public TraceSettingsObject GetTraceRowType(string sName)
        {
            bool bMustSavePositions = false;

            TraceVO upoTrace = GetTrace(); // Loads from DB, so the value always- IS from the DB

            TraceSettingsObject upTraceRow = upoTrace.Settings.Find(sName);

            if (upTraceRow == null) {
                // An unknown module is added at level Info and saved; the next GetTrace keeps it,
                // because only the default names have to be present.
                upTraceRow = new TraceSettingsObject(sName, System.Diagnostics.TraceLevel.Info);
                bMustSavePositions = true;

                upoTrace.Settings.TraceSettings.Add(upTraceRow);
            }

            if (bMustSavePositions) {
                // Saves the whole configuration, including the appended entry, before the entry is
                // returned.
                this.ModifyTrace(upoTrace.Id, upoTrace);
            }

            return upTraceRow;
        }

        /// <summary>
        /// Checks that each default name occurs somewhere in the stored set, in any order. Example:
        /// defaults {A,B} with stored {B,C,A} pass; stored {A,C} fails at B; an empty default set
        /// always passes.
        /// </summary>
        private bool ValidateTraceConfiguration(TraceConfiguration DbConfig, TraceConfiguration DefaultConfig)
        {
            //Validates the Trace Configuration settings with the default configuration

            bool bExists = true;

            // Validate the total of tracings
            if (DbConfig.TraceSettings.Count < DefaultConfig.TraceSettings.Count) {
                bExists = false;
            } else {
                // Validate the default tracings in Configuration TraceVO
                foreach (TraceSettingsObject Object in DefaultConfig.TraceSettings) {
                    foreach (TraceSettingsObject Object2 in DbConfig.TraceSettings) {
                        if (Object.TraceName == Object2.TraceName) {
                            bExists = true;
                            break;
                        } else {
                            bExists = false;
                        }
                    }
                    if (!bExists) {
                        break;
                    }
                }
            }

            return bExists;
        }

        public bool ExistsTrace()
        {
            return this.m_oTraceDA.ExistsTrace();
        }

        private TraceVO InternalCreateTrace(TraceVO oTrace)
        {
            // The record is read back by its new id, so the caller gets what the store returns
            // rather than the object passed in.
            int iNewIdTrace = this.m_oTraceDA.AddTrace(oTrace.Settings.WriteDocument());
            TraceVO upoLf = this.GetTrace(iNewIdTrace);
            return upoLf;
        }

        private TraceVO InternalModifyTrace(TraceVO upOldTrace, int iIdTrace, TraceVO oTrace)
        {
            if (m_oTraceDA.ExistsTraceId(iIdTrace)) {

                bool bEquals = iIdTrace == upOldTrace.Id && oTrace.Settings.Equals(upOldTrace.Settings);
                TraceVO upoTrace;
                if (bEquals) {
                    upoTrace = upOldTrace; // The trace is the same so we don't modify it
                } else {
                    this.m_oTraceDA.UpdateTrace(oTrace.Settings.WriteDocument());
                    // The result is built from the settings passed in, not reread from the store.
                    upoTrace = new TraceVO(iIdTrace, oTrace.Settings);
                }

                return upoTrace;
            } else {
                throw new Exception("TraceVOManager Remove - Trace doesn't exists.");
            }
        }

        private TraceVO BuildInstance(DataRow drTrace)
        {
            string sConfigurationXml = string.Empty;

            // The column holds the XML as bytes; null, DBNull or zero length counts as no
            // configuration, and the record is replaced with a fresh default one that carries a
            // new id.
            const string sCOLUMN_TRACEFILE = "BaTraceFile";

            // BaTraceNamefile is null or empty =TRY Load the default one
            if (drTrace[sCOLUMN_TRACEFILE] == null || drTrace[sCOLUMN_TRACEFILE] == DBNull.Value || ((byte[])drTrace[sCOLUMN_TRACEFILE]).Length == 0) {
                TraceConfiguration oConfig = TraceConfiguration.GetDefaultConfiguration();
                TraceVO Poldtrace = new TraceVO(0, oConfig);


                // Delete the existing one (But with content NULL
                this.m_oTraceDA.DeleteTrace(Convert.ToInt32(drTrace["idBATrace"]));

                return this.CreateTrace(Poldtrace);
            }

            // The bytes are decoded as UTF-8 before parsing, and the id comes from the idBATrace
            // column.
            sConfigurationXml = Encoding.UTF8.GetString((byte[])drTrace[sCOLUMN_TRACEFILE]);


            return new TraceVO(Convert.ToInt32(drTrace["idBATrace"]), TraceConfiguration.ReadDocument(sConfigurationXml));

        }
    }
}
