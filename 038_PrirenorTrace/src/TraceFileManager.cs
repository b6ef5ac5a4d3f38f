using System;
using System.Diagnostics;
using System.Xml;
using Prirenor.DA;
using System.IO;
using Prirenor.Trace.DA;
using Prirenor.Settings;

namespace Prirenor.Trace
{
    /// <summary>
    /// This class act as a atomic data source. It uses an XML settings file
    /// </summary>
    internal sealed class TraceFileManager : ITraceSourceManager
    {
        //Control dispose
        private bool m_bDisposed;
        #region Contructor and dispose

        /// <summary>
        /// Constructor Class
        /// </summary>
        public TraceFileManager()
        { }

        ///<summary>
        ///Implementation of Idisposable
        ///</summary>
        void IDisposable.Dispose()
        {
            // Explicit interface Dispose forwards to the private one; there is nothing to release
            // besides setting the flag.
            Dispose();
        }

        /// <summary>
        /// No idisposable calss
        /// </summary>
        private void Dispose()
        {
            if (!m_bDisposed)
            {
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
            // The id is ignored; there is only one settings file, so every id reads the same
            // document.
            string sPath = GetXMLTraceFilePath();
            return BuildInstance(sPath);
        }

        /// <summary>
        /// Gets tje first instance in the settings file
        /// </summary>
        /// <returns>TraceVO</returns>
        public TraceVO GetTrace()
        {
            return GetTrace(false);
        }

        /// <summary>
        /// Gets tje first instance in the settings file
        /// </summary>
        /// <param name="validate">Do the instance must be validate in their configuration file</param>
        /// <returns>TraceVO</returns>
        public TraceVO GetTrace(bool validate)
        {
            TraceVO oTrace = null;

            string sPath = GetXMLTraceFilePath();

            // An empty path or missing file makes a fresh file from the default configuration,
            // where every registered trace is Off.
            if ((sPath.Length != 0) && File.Exists(sPath))
            {
                oTrace = BuildInstance(sPath);
                // When validating, a missing registered trace or another order overwrites the file
                // with defaults, dropping stored levels.
                if (validate && !ValidateTraceConfiguration(oTrace.Settings, TraceConfiguration.GetDefaultConfiguration()))
                    oTrace = ModifyTrace(oTrace.Id, new TraceVO(oTrace.Id, TraceConfiguration.GetDefaultConfiguration()));
            }
            else
            {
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
            TraceVO upOldTrace = GetTrace(iIdTrace);
            return InternalModifyTrace(upOldTrace, iIdTrace, oTrace);
        }

        /// <summary>
        /// Remove a atomic instance
        /// </summary>
        /// <param name="iTraceId">Identifier of the traceto remove</param>
        public void RemoveTrace(int iTraceId)
        {
        }

        /// <summary>
        /// Gets the row of a atomic trace type
        /// </summary>
        /// <param name="sName">Name atomic trace</param>
        /// <returns>TraceSettingsObject instance</returns>
        public TraceSettingsObject GetTraceRowType(string sName)
        {
            // An unknown trace name is added with level Info and saved, so the first lookup of a
            // new name writes the file.
            bool upload = false;
            TraceVO returnTrace = GetTrace();
            TraceSettingsObject toReturn = returnTrace.Settings.Find(sName);
            if (toReturn == null)
            {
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
        /// Unlike the database store, names are compared by position, so the same names in another
        /// order count as invalid. Names added after the registered ones are kept.
        /// </summary>
        private bool ValidateTraceConfiguration(TraceConfiguration DbConfig, TraceConfiguration DefaultConfig)
        {
            bool bValidate = true;

            if (DbConfig.TraceSettings.Count < DefaultConfig.TraceSettings.Count)
                bValidate = false;
            else
            {
                for (int i = 0; i < DefaultConfig.TraceSettings.Count; i++)
                {
                    if (DbConfig.TraceSettings[i].TraceName != DefaultConfig.TraceSettings[i].TraceName)
                    {
                        bValidate = false;
                        break;
                    }
                }
            }

            return bValidate;
        }

        /// <summary>
        /// Verify the existence of the trace
        /// </summary>
        /// <returns>always false</returns>
        public bool ExistsTrace()
        {
            // Always false for the file store.
            return false;
        }

        /// <summary>
        /// Internal create trace
        /// </summary>
        /// <param name="oTrace">Trace to create</param>
        /// <returns>TraceVO</returns>
        private TraceVO InternalCreateTrace(TraceVO oTrace)
        {
            string path = GetXMLTraceFilePath();
            // WriteDocumentToFile swallows any error, so the reread that follows may rebuild
            // defaults again if the write failed.
            oTrace.Settings.WriteDocumentToFile(path);
            return GetTrace();
        }

        /// <summary>
        /// Modify a atomic instance
        /// </summary>
        /// <param name="upOldTrace">Old trace form the settings file</param>
        /// <param name="iIdTrace">Identifier of the Trace to modify</param>
        /// <param name="oTrace">Instance vo with new data</param>
        /// <returns>Modified TraceVO</returns>
        private TraceVO InternalModifyTrace(TraceVO upOldTrace, int iIdTrace, TraceVO oTrace)
        {
            string path = GetXMLTraceFilePath();
            // Throws when the file is gone, so a modify never creates the file.
            if ((path != String.Empty) && File.Exists(path))
            {
                TraceVO toReturn;
                // Unchanged settings skip the write and return the old instance.
                if (oTrace.Settings.Equals(upOldTrace.Settings))
                {
                    toReturn = upOldTrace;
                }
                else
                {
                    oTrace.Settings.WriteDocumentToFile(path);
                    // The file store always reports id 0.
                    toReturn = new TraceVO(0, oTrace.Settings);
                }
                return toReturn;
            }
            else
            {
                throw new Exception("TraceVOManager ModiFyTrace - Trace doesn't exists.");
            }
        }

        private string GetXMLTraceFilePath()
        {
            return Path.Combine(CPathManager.PrireNorPaths.HomeSettings, "TraceSettings.xml");
        }

        /// <summary>
        /// Build a instance of the TraceVO class
        /// </summary>
        /// <param name="sPath">Path of the settings file</param>
        /// <returns>TraceVO instance</returns>
        private TraceVO BuildInstance(string sPath)
        {
            bool boolExists = true;

            // The file is loaded only to check that it parses; the result is discarded and read
            // again below.
            if (File.Exists(sPath))
            {
                try
                {
                    using (Stream sXml = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(sXml);
                        sXml.Close();
                    }
                }
                catch (Exception)
                {
                    // An unreadable or malformed file is treated as missing and replaced by
                    // defaults, losing its contents.
                    boolExists = false;
                }
            }
            else
            {
                boolExists = false;
            }

            // Add the section if not exists
            if (!boolExists || sPath == null || sPath.Length == 0)
            {
                //Construct a default configuration
                TraceConfiguration oSettings = TraceConfiguration.GetDefaultConfiguration();
                TraceVO returnInstance = new TraceVO(0, oSettings);
                // CreateTrace writes and then calls GetTrace, which reads through here again; if
                // the write keeps failing this can recurse without end.
                return CreateTrace(returnInstance);
            }
            else
            {
                TraceConfiguration config = TraceConfiguration.ReadDocumentFromFile(sPath);
                return new TraceVO(0, config);
            }
        }
        #endregion
    }
}
