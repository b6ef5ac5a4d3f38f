using System;
using System.Xml;

namespace PrireNor.SOA.Logger
{
	/// <summary>
	/// Contract for writing service log messages, by service and endpoint, to a log file on disk.
	/// </summary>
	public interface ISOALog
	{
		/// <summary>
		/// Write an Error in a log file on disk
		/// </summary>
		/// <param name="service">Service</param>
		/// <param name="endpoint">Endpoint</param>
		/// <param name="sErrMsg">Error message</param>
        void WriteError(string service, string endpoint, string sErrMsg);
		
		/// <summary>
		/// Write an Information message in a log file on disk
		/// </summary>
		/// <param name="service">Service</param>
		/// <param name="endpoint">Endpoint</param>
		/// <param name="sInfoMsg">Information</param>
        void WriteInfo(string service, string endpoint, string sInfoMsg);
        
		/// <summary>
		/// Write a Specific information in a log file on disk
		/// </summary>
		/// <param name="service">Service name</param>
		/// <param name="specific">Specific case</param>
		/// <param name="endpoint">Endpoint</param>
		/// <param name="sInfoMsg">Information</param>
        void WriteSpecificInfo(string service, string specific, string endpoint, string sInfoMsg);
		
		/// <summary>
		/// Write a Warning in a log file on disk
		/// </summary>
		/// <param name="service">Service name</param>
		/// <param name="endpoint">Endpoint</param>
		/// <param name="sWarningInfo">Warning message</param>
        void WriteWarning(string service, string endpoint, string sWarningInfo);


        /// <summary>
        /// Converts a XmlDocument in a format string to make it readable
        /// </summary>
        /// <param name="xmlDoc">XmlDocument Object</param>
        /// <returns>Formatted String</returns>
        string ConvertXMLToString(XmlDocument xmlDoc);
	}

}
