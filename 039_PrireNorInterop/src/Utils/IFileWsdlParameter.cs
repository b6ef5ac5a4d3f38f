/*
 * Internal contract that returns WSDL parameters as an XmlDocument from a proxy path, URL, name
 * and credentials.
 */
using System.Xml;

namespace PrireNor.Interop.Utils
{
    internal interface IFileWsdlParameter
    {
        XmlDocument GetFileWsdlParameters(string sProxyPath, string sUrl, string sName, string sUserName, string sPassword, string sDomain);
    }
}
