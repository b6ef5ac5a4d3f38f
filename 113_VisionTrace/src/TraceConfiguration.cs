/*
 * Holds the list of per-module trace levels and converts it to and from XML. Writing emits a
 * TraceConfiguration root with one TraceSettingsObject element per entry, either to a string or to
 * a file. Reading parses a string or a file and rebuilds the list from every TraceSettingsObject
 * element. The default set has one entry for each registered trace name, in registration order,
 * all at the same level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


namespace Vision.Trace
{
    public class TraceConfiguration
    {
        /// <summary>
        /// This lock belongs to one instance, so it serializes file writes only through the same
        /// configuration object.
        /// </summary>
        private Object _syncRoot = new Object();
        private List<TraceSettingsObject> m_oTraceSettings = new List<TraceSettingsObject>();

        public List<TraceSettingsObject> TraceSettings
        {
            get { return m_oTraceSettings; }
            set { m_oTraceSettings = value; }
        }

        public TraceConfiguration(List<TraceSettingsObject> _oTraceSettings)
        {
            m_oTraceSettings = _oTraceSettings;
        }

        /// <summary>
        /// An XmlTextWriter over a StringWriter declares utf-16 in the XML declaration, because
        /// that is the StringWriter's encoding.
        /// </summary>
        internal string WriteDocument()
        {
            // Create an XmlTextWriter 
            StringWriter oStringWriter = new StringWriter();
            XmlTextWriter oWriter = new XmlTextWriter(oStringWriter);
            oWriter.Formatting = Formatting.Indented;

            // Write the Document
            WriteDocumentInternal(oWriter);

            return oStringWriter.ToString();
        }

        /// <summary>
        /// Creates the file when it is missing, then rewrites it in place; every exception, I/O
        /// errors included, is swallowed and the call returns normally.
        /// </summary>
        internal void WriteDocumentToFile(string sFilePath)
        {
            // Create an XmlTextWriter 
            try {
                lock (_syncRoot) {


                    // Open the file and save its content
                    if (!File.Exists(sFilePath)) {
                        using (FileStream oFileStream = File.Open(sFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite)) {
                            oFileStream.Close();
                        }
                    }

                    // The file is reopened without truncation, so SetLength(0) is needed first;
                    // without it, a shorter new document would leave old bytes after its end.
                    using (Stream oStreamFile = new FileStream(sFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)) {
                        using (XmlTextWriter oWriter = new XmlTextWriter(oStreamFile, null)) {
                            // clear file
                            oStreamFile.SetLength(0);
                            oStreamFile.Flush();

                            oWriter.Formatting = Formatting.Indented;

                            // Write the Document
                            WriteDocumentInternal(oWriter);
                            //Close the document
                            oWriter.Close();
                            oStreamFile.Close();
                        }
                    }
                }
            } catch (Exception) // when there is a concurrency situation, we should not generate an application exception
            {
            }
        }


        /// <summary>
        /// XmlResolver is null, so no external entity or DTD is fetched; a missing file or
        /// malformed XML throws to the caller.
        /// </summary>
        internal static TraceConfiguration ReadDocumentFromFile(string sFilePath)
        {
            using (Stream oStreamFile = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                XmlDocument oXmlDoc = new XmlDocument();
                oXmlDoc.XmlResolver = null;
                oXmlDoc.Load(oStreamFile);
                TraceConfiguration oStateConfig = ReadDocumentInternal(oXmlDoc);
                oStreamFile.Close();

                return oStateConfig;
            }
        }

        internal static TraceConfiguration ReadDocument(string _sXml)
        {
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.XmlResolver = null;
            StringReader oStringReader = new StringReader(_sXml);
            oXmlDoc.Load(oStringReader);

            return ReadDocumentInternal(oXmlDoc);
        }
        internal static TraceConfiguration GetDefaultConfiguration()
        {
            return GetDefaultConfiguration(TraceLevel.Off);
        }
        /// <summary>
        /// The list follows the order of TraceManager.RegisteredTraces; an empty registry gives an
        /// empty configuration.
        /// </summary>
        internal static TraceConfiguration GetDefaultConfiguration(TraceLevel startupLevel)
        {
            List<TraceSettingsObject> TraceSettingsList = new List<TraceSettingsObject>();

            foreach (string sModule in TraceManager.RegisteredTraces) {
                TraceSettingsObject oTraceRow = new TraceSettingsObject(sModule, startupLevel);
                TraceSettingsList.Add(oTraceRow);
            }

            return new TraceConfiguration(TraceSettingsList);
        }


        #region Internal Methods
        /// <summary>
        /// Output is a declaration, a comment, then a TraceConfiguration root holding each entry's
        /// Name and Level element in list order; the lock is taken on the list object itself.
        /// </summary>
        private void WriteDocumentInternal(XmlTextWriter oWriter)
        {

            lock (this.m_oTraceSettings) {
                // Write the XML Header
                oWriter.WriteStartDocument();
                oWriter.WriteComment("Generated by PrireNor");
                // Write the Root Element
                oWriter.WriteStartElement("TraceConfiguration");

                // Write the Project Items
                foreach (TraceSettingsObject o in this.m_oTraceSettings) {
                    o.WriteDocument(oWriter);
                }

                // End the Root Element
                oWriter.WriteEndElement();
                // End the Xml Document
                oWriter.WriteEndDocument();

                // Flush out the result
                oWriter.Flush();
            }
        }

        /// <summary>
        /// GetElementsByTagName matches at any depth, in document order, and does not check the
        /// root's name; a document with no such elements yields an empty list.
        /// </summary>
        private static TraceConfiguration ReadDocumentInternal(XmlDocument oXmlDoc)
        {
            List<TraceSettingsObject> TraceSettingsList = new List<TraceSettingsObject>();

            // Get Node List
            XmlNodeList oTypeNodeList = oXmlDoc.GetElementsByTagName("TraceSettingsObject");
            foreach (XmlNode oTypeNode in oTypeNodeList) {
                TraceSettingsObject TraceSettings = TraceSettingsObject.ReadDocument(oTypeNode);
                TraceSettingsList.Add(TraceSettings);
            }

            TraceConfiguration oConfiguration = new TraceConfiguration(TraceSettingsList);
            oConfiguration.m_oTraceSettings = TraceSettingsList;

            return oConfiguration;
        }

        /// <summary>
        /// Linear search with exact, case-sensitive comparison; with duplicate names the first one
        /// wins, and null means not found.
        /// </summary>
        internal TraceSettingsObject Find(string sName)
        {
            foreach (TraceSettingsObject oTraceConfigurationInstance in m_oTraceSettings) {
                if (oTraceConfigurationInstance.TraceName == sName) {
                    return oTraceConfigurationInstance;
                }
            }

            return null;
        }
        #endregion
    }
}
