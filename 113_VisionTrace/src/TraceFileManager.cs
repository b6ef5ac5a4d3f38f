using System;
using System.IO;
using System.Xml;
using Vision.Settings;
using Vision.Trace.DA;

namespace Vision.Trace
{
    /// <summary>
    /// Keeps the trace settings in an XML file under the settings home folder; every instance has
    /// the id 0, since a file holds only one configuration.
    /// </summary>
    internal sealed class TraceFileManager : ITraceSourceManager, IDisposable
    {
        #region variables remanentes

        private bool m_bDisposed;
        #endregion

        #region Constructors

        public TraceFileManager()
        {

        }

        #endregion

        #region Implementation of IDisposable
        void IDisposable.Dispose()
        {
            Dispose();
        }

        private void Dispose()
        {
            if (!m_bDisposed) {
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
        /// The id is ignored: there is only one file, so this always reads that file, and a missing
        /// or unreadable file is replaced by the default configuration.
        /// </summary>
        public TraceVO GetTrace(int iTraceId)
        {
            TraceVO upInstance = null;

            string sFile = GetXMLTraceFilePath();

            upInstance = BuildInstance(sFile);

            return upInstance;
        }

        public TraceVO GetTrace()
        {
            TraceVO upInstance = null;
            string sPath = GetXMLTraceFilePath();

            // A file that lacks a registered module, or holds them in another order, is rewritten
            // with the defaults, so every level is reset to Off.
            if (sPath != string.Empty && File.Exists(sPath)) {
                upInstance = BuildInstance(sPath);
                if (!ValidateTraceConfiguration(upInstance.Settings, TraceConfiguration.GetDefaultConfiguration())) {
                    upInstance = ModifyTrace(upInstance.Id, new TraceVO(upInstance.Id, TraceConfiguration.GetDefaultConfiguration()));
                }
            } else {
                // With no file yet, the default configuration is written and then read back
                // through GetTrace.
                upInstance = CreateTrace(new TraceVO(0, TraceConfiguration.GetDefaultConfiguration()));
            }

            return upInstance;
        }
        public TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace)
        {
            TraceVO upOldTrace = GetTrace(iIdTrace);
            return InternalModifyTrace(upOldTrace, iIdTrace, oTrace);
        }

        public void RemoveTrace(int iTraceId)
        {
            // IN a XML file there are no DocumentTypes to remove
        }

        public TraceSettingsObject GetTraceRowType(string sName)
        {
            bool bMustSavePositions = false;

            // GetTrace may already have rewritten the file before the lookup below runs.
            TraceVO upoTrace = GetTrace(); // Loads from File, so the value always- IS from the file

            TraceSettingsObject upTraceRow = upoTrace.Settings.Find(sName);

            if (upTraceRow == null) {
                // A module that is not registered is added at level Info and saved at once, after
                // the registered ones, where the next GetTrace keeps it.
                upTraceRow = new TraceSettingsObject(sName, System.Diagnostics.TraceLevel.Info);
                bMustSavePositions = true;
                upoTrace.Settings.TraceSettings.Add(upTraceRow);
            }

            if (bMustSavePositions) {
                ModifyTrace(upoTrace.Id, upoTrace);
            }

            return upTraceRow;
        }

        /// <summary>
        /// The comparison is by position: the same names in a different order count as a mismatch.
        /// Names added after the registered ones are kept.
        /// </summary>
        private bool ValidateTraceConfiguration(TraceConfiguration DbConfig, TraceConfiguration DefaultConfig)
        {
            bool bExists = true;
            if (DbConfig.TraceSettings.Count < DefaultConfig.TraceSettings.Count) {
                bExists = false;
            } else {
                for (int i = 0; i < DefaultConfig.TraceSettings.Count; i++) {
                    if (DbConfig.TraceSettings[i].TraceName != DefaultConfig.TraceSettings[i].TraceName) {
                        bExists = false;
                        break;
                    }
                }
            }

            return bExists;
        }
        public bool ExistsTrace()
        {
            return false;
        }

        /// <summary>
        /// The write swallows its own errors, so the read-back that follows may return whatever the
        /// file held before.
        /// </summary>
        private TraceVO InternalCreateTrace(TraceVO oTrace)
        {
            oTrace.Settings.WriteDocumentToFile(GetXMLTraceFilePath());
            TraceVO upo = this.GetTrace();
            return upo;
        }

        private TraceVO InternalModifyTrace(TraceVO upOldTrace, int iIdTrace, TraceVO oTrace)
        {
            string sPath = GetXMLTraceFilePath();

            if (sPath != string.Empty && File.Exists(sPath)) {

                // Equals here is the default reference comparison on TraceConfiguration, so only
                // the very same settings object skips the write.
                bool bEquals = oTrace.Settings.Equals(upOldTrace.Settings);
                TraceVO upoTrace;
                if (bEquals) {
                    upoTrace = upOldTrace; // The trace is the same, we don't modify it
                } else {
                    oTrace.Settings.WriteDocumentToFile(sPath);
                    upoTrace = new TraceVO(0, oTrace.Settings);
                }

                return upoTrace;

            } else {
                // A file that is missing at this point is an error, unlike in GetTrace, where it
                // leads to a new default file.
                throw new Exception("TraceVOManager ModiFyTrace - Trace doesn't exists.");
            }
        }

        // Get the Xml trace file path
        private string GetXMLTraceFilePath()
        {
            return Path.Combine(CPathManager.PrireNorPaths.HomeSettings, "TraceSettings.xml");
        }

        // Load the configuration from a file
        private TraceVO BuildInstance(string sPath)
        {
            bool bLoadXML = true;

            // First get the XmlDocument and check if it is valid
            if (File.Exists(sPath)) {
                // This load only checks that the file parses; the configuration itself is read
                // again below.
                try {

                    using (Stream oStreamFile = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        XmlDocument oXmlDoc = new XmlDocument();
                        oXmlDoc.XmlResolver = null;
                        oXmlDoc.Load(oStreamFile);
                        oStreamFile.Close();
                    }

                } catch (Exception) {
                    bLoadXML = false;
                }
            } else {
                bLoadXML = false;
            }


            // If there is an error loading the Xml file then the Default Configuration is saved

            if (!bLoadXML || sPath == null || sPath.Length == 0) {
                TraceConfiguration oConfig = TraceConfiguration.GetDefaultConfiguration();
                TraceVO Poldtrace = new TraceVO(0, oConfig);
                TraceVO upTraceType = this.CreateTrace(Poldtrace);

                return upTraceType;
            } else {
                TraceConfiguration oConfiguration = TraceConfiguration.ReadDocumentFromFile(sPath);
                return new TraceVO(0, oConfiguration);
            }

        }
    }
}
