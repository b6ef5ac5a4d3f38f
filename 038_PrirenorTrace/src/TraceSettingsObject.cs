using System;
using System.Xml;
using System.Diagnostics;

namespace Prirenor.Trace
{
	/// <summary>
	/// Stores the configuration of the trace
	/// </summary>
	public class TraceSettingsObject
	{
		private string m_eTraceType;
		private TraceLevel m_eLevel;

		/// <summary>
		/// Name of the trace type
		/// </summary>
		public string TraceName
		{
			get	
            { return m_eTraceType; }
			set	
            { m_eTraceType = value; }
		}

		/// <summary>
		/// Trace type level
		/// </summary>
		public TraceLevel Level
		{
			get	
            { return m_eLevel ; }
			set	
            { m_eLevel = value; }
		}

		// <summary>
		// Find the string of the parent class
		// </summary>
		// <param name="oSettings">List of different traces with their level</param>
		// <returns>The first object with the parent setting</returns>
        public TraceSettingsObject getParent(System.Collections.Generic.List<TraceSettingsObject> oSettings)
        {
            //Get parent Key
            string sParentKey = TraceManager.GetParentKey(TraceName);

            //Recorremos la lista del encabezado hasta encontrar la traza deseada
            foreach (TraceSettingsObject traceSettings in oSettings)
            {
                if (sParentKey == traceSettings.TraceName)
                {
                    return traceSettings;
                }
            }

            //if we reach here, we haven't found the parent
            return null;
        }

		// <summary>
		// Default contructor class
		// <param name="sName">Name of the trace</param>
		// <param name="eLevel">Level of the trace</param>
		// </summary>
		public TraceSettingsObject (string sName, TraceLevel eLevel)
		{
			m_eTraceType = sName;
			m_eLevel = eLevel;
		}

		#region XML serializations

		internal void WriteDocument (XmlWriter writer)
		{
			writer.WriteStartElement ("TraceSettingsObject");
			writer.WriteStartElement("Name");
			// Name must be non-null; ToString on null throws.
			writer.WriteString(this.TraceName.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("Level");
			// Levels are stored by enum name, for example "Verbose", which ReadDocument parses
			// back.
			writer.WriteString(this.Level.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		internal static TraceSettingsObject ReadDocument (XmlNode Node)
		{
			// Missing child elements leave an empty name and level Off.
			string sName = string.Empty;
			TraceLevel eMode = TraceLevel.Off;
			
			foreach (XmlNode childNode in Node.ChildNodes)
			{
				switch (childNode.Name)
				{
					case "Name":
                        sName = childNode.InnerText;
						break;
					case "Level":
                        // Parse is case-sensitive and throws on an unknown name, failing the whole
                        // document read.
                        eMode = (TraceLevel)Enum.Parse(typeof(TraceLevel), childNode.InnerText);
                        break; 
				}
			}
			TraceSettingsObject returnProperty = new TraceSettingsObject (sName, eMode); 
		
			return (returnProperty);
		}

		#endregion
	}
}
