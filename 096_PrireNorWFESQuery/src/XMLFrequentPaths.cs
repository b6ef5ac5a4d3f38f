using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

/// <summary>
/// 	This class is used as XML to send the Frequent paths
/// </summary>
namespace PrireNor.WFES.Query	{	
	/// <summary>
	///		This class is used as parent class for three others
	/// </summary>	
	public class CXMLFrequentPath {
        /// <summary>
		///		Ordered Index of Path by decreasing number of cases
		/// </summary>
    	[XmlAttribute()]
		public int PathIndex;
		
		/// <summary>
		///		Transition codes path
		/// </summary>
    	[XmlAttribute()]
		public string CodedPath;
		
		/// <summary>
		///		number of cases ran by that path
		/// </summary>
		[XmlAttribute()]
		public int CaseCount;

		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLFrequentPath() {}
		
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="iPathIndex"></param> Index of Path
		/// <param name="sCodedPath"></param> Transitions codes path
		/// <param name="iCaseCount"></param> Cases counter
        public CXMLFrequentPath(int iPathIndex, string sCodedPath, int iCaseCount)
        {
            // The PathIndex order is set by the caller; this class does not sort paths or check
            // that indexes are unique.
            this.PathIndex = iPathIndex; this.CodedPath = sCodedPath; 
            this.CaseCount = iCaseCount;
        }
    }
	
	/// <summary>
	///		Store a array of CXMLFrequentPath
	/// </summary>
	public class CXMLFrequentPaths : XMLResult 
	{
        /// <summary>
		///		Array CXMLFrequentPath
		/// </summary>
        [XmlArray("TransitionPaths")]
		public CXMLFrequentPath[] TransitionPaths;
		
		/// <summary>
		///		Constructor
		/// </summary>
        public CXMLFrequentPaths() {}

        /// <summary>
        ///		Constructor
        /// </summary>
        /// <param name="iCount"></param> information counter
		public CXMLFrequentPaths(int iCount) 
		{
			// The array has a fixed length of iCount, and slots that are not filled stay null.
			TransitionPaths = new CXMLFrequentPath[iCount];
		}
    }
}
