using System.Web.Services;
using System.Xml;
using PrireNor.SOA.Logger;
using PrireNor.SOA.Query;
using PrireNor.Web.Services.Util;
using Prirenor.Trace;

namespace PrireNor.Web.Services
{
    /// <summary>
    ///     Query SOA Wrapper
    /// </summary>
    public class CQuerySOAWrapper : WebService, ISecureQuerySOA
    {
        /// <summary>
        ///     The soa logger
        /// </summary>
        private readonly ISOALog _soaLogger;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CQuerySOAWrapper"/> class.
        /// </summary>
        public CQuerySOAWrapper()
        {
            // The logger is bound to the SOAQUERY trace, so every call from this wrapper goes to
            // that trace.
            _soaLogger = new SOALogManager(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_Query));
        }

        /// <summary>
        /// Validates the received xml document, avoiding dtd or external entities to be processed.
        /// Then returns the CQueryXmlWrapper method result.
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument QueryCases(XmlDocument xml)
        {
            _soaLogger.WriteInfo("QueryManager", "QueryCases", "");
            // The request is re-parsed from its OuterXml, because the XmlDocument bound by the web
            // method layer has not been through the check that ignores DTDs and entities.
            return SOASecureExecutor.SecureXml(() => this.SecureQueryCases(xml.OuterXml));
        }

        /// <summary>
        /// Validates the received xml document, avoiding dtd or external entities to be processed.
        /// Then returns the CQueryXmlWrapper method result.
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument QueryEntities(XmlDocument xml)
        {
            _soaLogger.WriteInfo("QueryManager", "QueryEntities", "");
            return SOASecureExecutor.SecureXml(() => this.SecureQueryEntities(xml.OuterXml));
        }

        /// <summary>
        /// String variant for callers that cannot send an XmlDocument. The reply is serialised, and
        /// ReplaceEmojisChars runs on the whole response text.
        /// </summary>
        [WebMethod]
        public string QueryCasesAsString(string sxml)
        {
            _soaLogger.WriteInfo("QueryManager", "QueryCasesAsString", "");
            return SOAOperationUtils
                .ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => this.SecureQueryCases(sxml)).OuterXml);
        }

        [WebMethod]
        public string QueryEntitiesAsString(string sxml)
        {
            _soaLogger.WriteInfo("QueryManager", "QueryEntitiesAsString", "");
            return SOAOperationUtils
                .ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => this.SecureQueryEntities(sxml)).OuterXml);
        }

        /// <summary>
        /// Parsing must come before the query wrapper sees the document, so DTD and entity
        /// declarations are ignored before any query runs.
        /// </summary>
        private XmlDocument SecureQueryEntities(string sXml)
        {
            var cQuery = new CQueryXmlWrapper();
            XmlDocument xml = SOA.SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(sXml);
            return cQuery.QueryEntities(xml);
        }

        private XmlDocument SecureQueryCases(string sxml)
        {
            XmlDocument xml = SOA.SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(sxml);
            return new CQueryXmlWrapper().QueryCases(xml);
        }
    }
}
