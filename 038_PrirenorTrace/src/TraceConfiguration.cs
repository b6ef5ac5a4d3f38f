using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System;

namespace Prirenor.Trace
{
    /// <summary>
    /// Keeps the trace configuration
    /// </summary>
    public class TraceConfiguration
    {
        #region Members

        /// <summary>
        /// Settings of the trace configuration
        /// </summary>
        public List<TraceSettingsObject> TraceSettings
        {
            get { return m_oTraceSettings; }
            set { m_oTraceSettings = value; }
        }

        /// <summary>
        /// Guards only writes from this instance; other processes or other TraceConfiguration
        /// objects for the same path are not excluded.
        /// </summary>
        private object _syncRoot = new object();
        private List<TraceSettingsObject> m_oTraceSettings = new List<TraceSettingsObject>();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_oTraceSettings">settings of the trace configuration</param>
        public TraceConfiguration(List<TraceSettingsObject> _oTraceSettings)
        {
            // The list is kept by reference, not copied, so later changes by the caller show up
            // here.
            m_oTraceSettings = _oTraceSettings;
        }
        #endregion

        #region  Methods to write the XML Document

        /// <summary>
        /// Return string with the document
        /// </summary>
        /// <returns>string XMl with the document</returns>
        internal String WriteDocument()
        {
            // XmlTextWriter over a StringWriter declares UTF-16 in the XML header, whatever the
            // bytes are later stored as.
            StringWriter swXmlWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(swXmlWriter);
            xmlWriter.Formatting = Formatting.Indented;
            WriteDocumentInternal(xmlWriter);
            return swXmlWriter.ToString();
        }

        /// <summary>
        /// Write the xml document to file
        /// </summary>
        /// <param name="sFilePath">Path where write the document</param>
        internal void WriteDocumentToFile(string sFilePath)
        {
            try
            {
                // Any exception, including lock or IO failures, is swallowed by the empty catch,
                // so callers cannot tell the write failed.
                lock (_syncRoot)
                {
                    //Verify that the file exists to open it.
                    if (!File.Exists(sFilePath))
                    {
                        // Creates the file empty first because the stream below opens with
                        // FileMode.Open, which fails on a missing file.
                        using (var aux = File.Open(sFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        {
                            aux.Close();

                        }
                    }

                    using (Stream xmlStream = new FileStream(sFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (XmlTextWriter schemaWriter = new XmlTextWriter(xmlStream, null))
                        {
                            //Delete content of the file
                            xmlStream.SetLength(0);
                            xmlStream.Flush();

                            schemaWriter.Formatting = Formatting.Indented;
                            WriteDocumentInternal(schemaWriter);

                            schemaWriter.Close();
                            xmlStream.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Methods for the read the XMl Document

        /// <summary>
        /// Read the XMl Document from file
        /// </summary>
        /// <param name="sFilePath">Path form file read</param>
        /// <returns>TraceConfiguration</returns>
        internal static TraceConfiguration ReadDocumentFromFile(string sFilePath)
        {
            // A missing file, malformed XML or an unknown level name throws to the caller.
            using (Stream xmlStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlStream);
                TraceConfiguration returnConfig;
                returnConfig = ReadDocumentInternal(xmlDoc);
                xmlStream.Close();
                return returnConfig;
            }
        }

        /// <summary>
        /// Read the document from a string
        /// </summary>
        /// <param name="_sXml">String with the document to read</param>
        /// <returns>TraceConfiguration with the configurationd document</returns>
        internal static TraceConfiguration ReadDocument(string _sXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            StringReader swXmlReader = new StringReader(_sXml);
            xmlDoc.Load(swXmlReader);
            return ReadDocumentInternal(xmlDoc);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Return the default configuration
        /// </summary>
        /// <returns>Default Configuration</returns>
        internal static TraceConfiguration GetDefaultConfiguration()
        {
            // Default configuration lists every registered trace at level Off.
            return GetDefaultConfiguration(TraceLevel.Off);
        }

        /// <summary>
        /// return the default trace configuration with the startup level specified
        /// </summary>
        /// <param name="startupLevel">startup level for assign to traces</param>
        /// <returns></returns>
        internal static TraceConfiguration GetDefaultConfiguration(TraceLevel startupLevel)
        {
            List<TraceSettingsObject> configs = new List<TraceSettingsObject>();
            // Order follows TraceManager.RegisteredTraces, which the file store's positional
            // validation depends on.
            foreach (string sName in TraceManager.RegisteredTraces)
            {
                TraceSettingsObject config = new TraceSettingsObject(sName, startupLevel);
                configs.Add(config);
            }
            return new TraceConfiguration(configs);
        }
        #endregion

        #region Methods to write and read the XML Properties Documents
        private void WriteDocumentInternal(XmlTextWriter oWriter)
        {
            // Locks the list itself, so writers holding the same list through other configurations
            // are serialized too.
            lock (m_oTraceSettings)
            {
                oWriter.WriteStartDocument();
                oWriter.WriteComment("Generated by PrireNor");
                oWriter.WriteStartElement("TraceConfiguration");

                foreach (TraceSettingsObject oPropertyObj in m_oTraceSettings)
                {
                    oPropertyObj.WriteDocument(oWriter);
                }

                oWriter.WriteEndElement();
                oWriter.WriteEndDocument();
                oWriter.Flush();
            }
        }

        private static TraceConfiguration ReadDocumentInternal(XmlDocument oXmlDoc)
        {
            List<TraceSettingsObject> oSettings = new List<TraceSettingsObject>();
            // Matches the element at any depth, so TraceSettingsObject elements nested elsewhere
            // would also be read.
            XmlNodeList xmlNodeList = oXmlDoc.GetElementsByTagName("TraceSettingsObject");

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                TraceSettingsObject oProperty = TraceSettingsObject.ReadDocument(xmlNode);
                oSettings.Add(oProperty);
            }
            TraceConfiguration returnConfiguration = new TraceConfiguration(oSettings);
            // Repeats what the constructor already assigned.
            returnConfiguration.m_oTraceSettings = oSettings;
            return returnConfiguration;
        }

        #endregion

        /// <summary>
        /// Find a trace type configuration
        /// </summary>
        /// <param name="sName">Name of the trace type</param>
        /// <returns>TraceSettingsObject</returns>
        internal TraceSettingsObject Find(string sName)
        {
            // Linear search with ordinal, case-sensitive comparison; the first match wins when
            // names are duplicated.
            foreach (TraceSettingsObject settingsObject in m_oTraceSettings)
            {
                if (settingsObject.TraceName == sName)
                {
                    return settingsObject;
                }
            }

            return null;
        }
    }
}
