/*
 * Holds the pieces used to talk to SharePoint over its SOAP web services: FileInfoSP describes one
 * file to upload, while ListWS and SiteWS are SoapHttpClientProtocol proxies for the Lists and
 * SiteData services. Each proxy method calls Invoke with the operation name, and the framework
 * builds the SOAP message from the method's SoapDocumentMethod attribute. The first element of the
 * result array is the return value, and any later elements are out parameters. _sFPUrl is the
 * XML-serialized type of the items that EnumerateFolder returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// A file to upload to SharePoint: its URL, its bytes and the list fields to set on it.
    /// </summary>
    public class FileInfoSP
    {
        /// <summary>
        /// Absolute address of the file; URI parses it on every read.
        /// </summary>
        public string m_URL;
        /// <summary>
        /// Raw content uploaded as-is.
        /// </summary>
        public byte[] m_bytes;
        /// <summary>
        /// Field name to value pairs to set on the list item once the file is stored; null and
        /// empty both count as having no properties.
        /// </summary>
        public Dictionary<string, Object> m_properties;
        public ListInfoSP m_listInfo;
        /// <summary>
        /// Starts as true for every new instance; the constructor does not change it.
        /// </summary>
        public bool m_ensureFolders = true;

        public FileInfoSP(string url, byte[] bytes, Dictionary<string, Object> properties)
        {
            m_URL = url;
            m_bytes = bytes;
            m_properties = properties;
        }

        public Uri URI
        {
            // A new Uri is built on each read, so a relative or malformed m_URL throws
            // UriFormatException here rather than in the constructor.
            get { return new Uri(m_URL); }
        }

        public bool HasProperties
        {
            // Lets callers skip the property update step when m_properties is null or has no
            // entries.
            get { return m_properties != null && m_properties.Count > 0; }
        }
    }

    /// <summary>
    /// Proxy of the SharePoint Lists web service (/_vti_bin/lists.asmx), as wsdl.exe writes it.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ListsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class ListWS : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListCollection", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListCollection()
        {
            // GetListCollection takes no parameters, so an empty argument array is sent;
            // results[0] is the whole response node.
            object[] results = this.Invoke("GetListCollection", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetList", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetList(string listName)
        {
            // listName is sent as the only wrapped parameter; the returned node carries the list
            // schema as the service reports it.
            object[] results = this.Invoke("GetList", new object[] { listName });
            return ((XmlNode)(results[0]));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/UpdateListItems", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode UpdateListItems(string listName, XmlNode updates)
        {
            // The updates node is sent as it is, so the caller must build the batch XML that the
            // Lists service expects; the result node holds one result per update.
            object[] results = this.Invoke("UpdateListItems", new object[] { listName, updates });
            return ((XmlNode)(results[0]));
        }
    }

    /// <summary>
    /// Proxy of the SharePoint SiteData web service (/_vti_bin/sitedata.asmx), as wsdl.exe writes it.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "SiteDataSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class SiteWS : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/EnumerateFolder", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("EnumerateFolderResult")]
        public uint EnumerateFolder(string strFolderUrl, out _sFPUrl[] vUrls)
        {
            // Only strFolderUrl goes in the request; the out array is not sent and is filled from
            // the response.
            object[] results = this.Invoke("EnumerateFolder", new object[] { strFolderUrl });
            // Invoke returns the out parameter after the return value, so the folder entries are
            // at index 1.
            vUrls = ((_sFPUrl[])(results[1]));
            // The uint result code is at index 0, ahead of the out array.
            return ((uint)(results[0]));
        }
    }

    /// <summary>
    /// One entry of a SiteData EnumerateFolder answer.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class _sFPUrl
    {
        /// <summary>
        /// Address of the entry as the service returns it.
        /// </summary>
        public string Url { get; set; }

        public DateTime LastModified { get; set; }

        /// <summary>
        /// True for subfolders, false for files, as deserialized from the response.
        /// </summary>
        public bool IsFolder { get; set; }
    }
}
