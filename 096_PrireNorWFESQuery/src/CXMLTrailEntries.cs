using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the trace events
/// </summary>
namespace PrireNor.WFES.Query	
{
	/// <summary>
	///		Store a array of CXMLTrailEntry
	/// </summary>	
	public class CXMLTrailEntries : XMLResult 
	{
        /// <summary>
        ///		Array of CXMLTrailEntry
        /// </summary>
        [XmlArray("TrailEntries")]		
		public CXMLTrailEntry[] TrailEntries;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLTrailEntries() {}
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="iCount">information counter</param>
		public CXMLTrailEntries(int iCount) 
		{
			// Slots start as null; the caller must fill all iCount of them, or the serialized
			// array carries gaps for the empty slots.
			TrailEntries = new CXMLTrailEntry[iCount];
		}
    }
}
