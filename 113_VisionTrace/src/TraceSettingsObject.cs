/*
 * Pairs a trace name with its TraceLevel, and reads or writes itself as a TraceSettingsObject XML
 * element with Name and Level children. getParent finds a parent entry through TraceManager's key
 * rule.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;


namespace Vision.Trace
{
    public class TraceSettingsObject
    {
        private string m_eTraceType;
        private TraceLevel m_eLevel;

        public string TraceName
        {
            get { return m_eTraceType; }
            set { m_eTraceType = value; }
        }
        public TraceLevel Level
        {
            get { return m_eLevel; }
            set { m_eLevel = value; }
        }

        /// <summary>
        /// Returns the first entry whose name equals the parent key exactly, or null when none
        /// matches.
        /// </summary>
        public TraceSettingsObject getParent(List<TraceSettingsObject> oSettings)
        {
            string sName = TraceManager.GetParentKey(this.TraceName);
            foreach (TraceSettingsObject row in oSettings) {
                if (sName == row.TraceName) {
                    return row;
                }
            }

            return null;
        }

        internal TraceSettingsObject(string sName, TraceLevel eLevel)
        {
            m_eTraceType = sName;
            m_eLevel = eLevel;
        }

        internal void WriteDocument(XmlWriter writer)
        {
            writer.WriteStartElement("TraceSettingsObject");
            writer.WriteStartElement("Name");
            writer.WriteString(this.TraceName.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Level");
            // The level is written as its enum name, for example "Warning", which ReadDocument
            // parses back.
            writer.WriteString(this.Level.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// A missing Name gives an empty name and a missing Level gives Off; unknown children are
        /// ignored, and a repeated child overwrites the earlier value. Enum.Parse is
        /// case-sensitive, throws on unknown text and also accepts numbers, so "2" reads as
        /// Warning.
        /// </summary>
        internal static TraceSettingsObject ReadDocument(XmlNode Node)
        {
            string sModuleName = string.Empty;
            TraceLevel eLevel = TraceLevel.Off;

            foreach (XmlNode childNode in Node.ChildNodes) {
                switch (childNode.Name) {

                    case "Name":
                        sModuleName = childNode.InnerText;
                        break;
                    case "Level":
                        eLevel = (TraceLevel)System.Enum.Parse(typeof(TraceLevel), childNode.InnerText);
                        break;
                }
            }

            TraceSettingsObject temp = new TraceSettingsObject(sModuleName, eLevel);
            return temp;
        }
    }
}
